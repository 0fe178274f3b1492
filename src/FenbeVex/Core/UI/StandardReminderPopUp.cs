/*
 * A three-choice reminder popup whose yes, ask-later and no buttons each hide the popup and then
 * raise a matching event for subscribers. Text and image properties hide their element when given
 * an empty key or a null sprite. Button listeners are attached in Init and all removed in
 * OnDestroy.
 */
#pragma warning disable 0649
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Utilities;
using FenbeVex.UI;

namespace FenbeVex.Core.UI
{
    public class StandardReminderPopUp : PopupView
    {
        [SerializeField] protected StandardText text1;
        [SerializeField] protected StandardText text2;
        [SerializeField] protected Button yesButton;
        [SerializeField] protected Button askLaterButton;
        [SerializeField] protected Button noButton;
        [SerializeField] protected Image image;

        public event System.Action yesButtonClicked;
        public event System.Action noButtonClicked;
        public event System.Action askLaterButtonClicked;

        [ExposedProperty("")]
        public string HeaderText
        {
            set {
                if (!string.IsNullOrEmpty(value))
                    headerText.TextKey = value;
                else
                    headerText.gameObject.SetActive(false);
            }
        }

        [ExposedProperty("")]
        public string Text1
        {
            set {
                if (!string.IsNullOrEmpty(value))
                    text1.TextKey = value;
                else
                    text1.gameObject.SetActive(false);
            }
        }

        [ExposedProperty("")]
        public string Text2
        {
            set {
                if (!string.IsNullOrEmpty(value))
                    text2.TextKey = value;
                else
                    text2.gameObject.SetActive(false);
            }
        }

        [ExposedProperty(null)]
        public virtual Sprite MiddleImage
        {
            set {
                if (value != null)
                    image.sprite = value;
                else
                    image.gameObject.SetActive(false);
            }
        }

        public override void Init()
        {
            base.Init();
            backButtonType = PopupBackButtonType.NoEffect;

            // The no button is routed through the OnClick override, so any other caller of OnClick
            // gets the same hide-then-notify behaviour.
            yesButton.onClick.AddListener(YesButtonClickedHandler);
            noButton.onClick.AddListener(OnClick);
            askLaterButton.onClick.AddListener(AskLaterButtonClickedHandler);
        }

        void YesButtonClickedHandler() {
            // The popup is hidden before the event fires, so subscribers run after Hide has been
            // called.
            Hide();
            yesButtonClicked.Dispatch();
        }

        void AskLaterButtonClickedHandler() {
            Hide();
            askLaterButtonClicked.Dispatch();
        }

        public override void OnClick() {
            Hide();
            
            noButtonClicked.Dispatch();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // RemoveAllListeners also drops listeners added elsewhere, not only those attached in
            // Init.
            yesButton.onClick.RemoveAllListeners();
            noButton.onClick.RemoveAllListeners();
            askLaterButton.onClick.RemoveAllListeners();
        }
    }
}
