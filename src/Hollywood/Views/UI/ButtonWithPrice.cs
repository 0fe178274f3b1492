/*
 * Button widget that shows an amount, a caption and a resource icon. Its properties write straight
 * into the serialized UI fields. The listener methods look up a Button on the same GameObject on
 * every call and do nothing when there is none.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hollywood.Views.UI
{
    public class ButtonWithPrice : UIView
    {
        [SerializeField]
        StandardText amountText;

        [SerializeField]
        StandardText captionText;

        [SerializeField]
        Image iconImage;

        public Sprite resourceSprite
        {
            get { return iconImage.sprite; }
            set { iconImage.sprite = value; }
        }

        /// <summary>
        /// Write-only; the integer is shown through ToString, so 250 displays "250".
        /// </summary>
        public int amount
        {
            set { amountText.text = value.ToString(); }
        }

        public string text
        {
            get { return captionText.text; }
            set { captionText.text = value; }
        }

        /// <summary>
        /// Reads and writes the caption through its key instead of its literal text.
        /// </summary>
        public string textKey
        {
            get { return captionText.TextKey; }
            set { captionText.TextKey = value; }
        }


        /// <summary>
        /// The action is attached to the Button component, not to this view, so it fires on that
        /// button's clicks.
        /// </summary>
        public void AddListener(UnityAction action)
        {
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(action);
            }
        }

        /// <summary>
        /// Removal only matches the same delegate instance that was added earlier.
        /// </summary>
        public void RemoveListener(UnityAction action)
        {
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.RemoveListener(action);
            }
        }

        /// <summary>
        /// Clears every click listener on the button, including those added elsewhere.
        /// </summary>
        public void RemoveAllListeners()
        {
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }
    }
}
