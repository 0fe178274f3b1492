using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    /// <summary>
    /// Displays one plain message string.
    /// </summary>
    public class RomanceTooltipView : UIView
    {
        [SerializeField]
        private StandardText messageText;

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void SetData(string text)
        {
            messageText.text = text;
        }
    }
}
