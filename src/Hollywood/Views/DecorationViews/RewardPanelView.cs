/*
 * Shows a reward icon and an amount formatted with a composite format string. Overloads set
 * visibility together with the amount, the icon, or both. For example, a value of 5 reads "+5"
 * with FORMAT and "+5%" with FORMAT_PERCENT.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DecorationViews
{
    public class RewardPanelView : UIView
    {
        public const string FORMAT = "+{0}";
        public const string FORMAT_PERCENT = "+{0}%";
        
        [SerializeField] private Image icon;
        [SerializeField] private StandardText amount;

        public void UpdatePanel(bool active, int value, string format)
        {
            gameObject.SetActive(active);
            amount.gameObject.SetActive(true);
            amount.text = string.Format(format, value);
        }

        public void UpdatePanel(bool active, int value, string format, Sprite img)
        {
            UpdatePanel(active,value,format);
            icon.sprite = img;
        }

        /// <summary>
        /// Icon only; the amount text is hidden until one of the other overloads shows it again.
        /// </summary>
        public void UpdatePanel(bool active, Sprite img)
        {
            gameObject.SetActive(active);
            icon.sprite = img;
            amount.gameObject.SetActive(false);
        }
    }
}
