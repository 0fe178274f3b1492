/*
 * Shows a title and a description on a UI panel: UpdateText gives both text components new keys in
 * one call, replacing the keys they held.
 */
using FenbeVex.Localization;
using FenbeVex.UI;
using TMPro;
using UnityEngine;

namespace Hollywood.Views
{
    public class ExtraInfoPanelView : UIView
    {
        [SerializeField]
        private StandardText titleText;

        [SerializeField]
        private StandardText descriptionText;

        public void UpdateText(string titleKey, string descriptionKey)
        {
            this.titleText.TextKey = titleKey;
            this.descriptionText.TextKey = descriptionKey;
        }
    }
}
