/*
 * Popup header with a single title text. Title and TextKey both set its text key, while Text sets
 * the literal text.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.UI
{
    public class PopupHeaderWidget : UIView
    {
        [SerializeField]
        StandardText titleText;

        public string Title
        {
            set { titleText.TextKey = value; }
        }

        public string TextKey
        {
            set { titleText.TextKey = value; }
        }

        public string Text
        {
            set { titleText.text = value; }
        }
    }
}
