/*
 * Shows one trait config's title and icon. SetData copies both straight from the config, so it
 * needs a non-null config and both serialized references assigned.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceTraitFlagView : MonoBehaviour
    {
        [SerializeField] private StandardText title;
        [SerializeField] private Image icon;

        public void SetData(FenbeVex.RomanceSystem.RomanceTraitConfig config)
        {
            title.text = config.Title;
            icon.sprite = config.Icon;
        }

        public void PopUp(){}
        
    }
}
