/*
 * Plain view that shows one message string in its text field, replacing whatever was there.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceTooltipView : UIView
    {
        [SerializeField]
        private StandardText messageText;

        public void SetData(string text)
        {
            messageText.text = text;
        }
    }
}
