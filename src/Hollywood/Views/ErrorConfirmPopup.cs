/*
 * Error popup with confirm, cancel and report buttons, each bound to a callback passed to SetData.
 * A click either hides the popup or destroys its GameObject, depending on CreatedByGUIManager, and
 * then runs the matching callback. SetData shows cancel and report only when their callbacks are
 * supplied; confirm is shown by default, and callers hide it through OkButtonVisibility.
 */
using System;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views
{
    public class ErrorConfirmPopup : PopupView, FenbeVex.Game.CommonUI.IOkPopUp
    {
        [SerializeField]
        private Button cancelButton = null;
        [SerializeField]
        private Button confirmButton = null;
        [SerializeField]
        private Button reportButton = null;
        [SerializeField]
        private StandardText messageText = null;

        /// <summary>
        /// Each click runs the callback most recently passed to SetData; a later call replaces the
        /// earlier ones.
        /// </summary>
        private event Action confirmEvent;
        private event Action cancelEvent;
        private event Action reportEvent;

        /// <summary>
        /// True means the popup is closed with Hide; false means CloseAndDispatch destroys its
        /// GameObject.
        /// </summary>
        public bool CreatedByGUIManager = true;

        public override bool AlwaysClickablePopup
        {
            get
            {
                return cancelButton.tag == SYSTEM_TAG && confirmButton.tag == SYSTEM_TAG && reportButton.tag == SYSTEM_TAG;
            }

            set
            {
                cancelButton.transform.ForAllChildren(x => x.tag = SYSTEM_TAG);
                confirmButton.transform.ForAllChildren(x => x.tag = SYSTEM_TAG);
                reportButton.transform.ForAllChildren(x => x.tag = SYSTEM_TAG);
            }
        }

        /// <summary>
        /// Sets a text key on the confirm label, whereas SetData's confirmButtonText writes the
        /// literal text.
        /// </summary>
        public string ConfirmLabel
        {
            set
            {
                confirmButton.GetComponentInChildren<StandardText>().TextKey = value;
            }
        }

        public bool OkButtonVisibility
        {
           set
            {
                confirmButton.gameObject.SetActive(value);
            }
        }

        public override void Init()
        {
            base.Init();

            // The lambdas read the callback fields when clicked, so SetData may be called after
            // Init and still take effect.
            this.cancelButton.onClick.AddListener(() => CloseAndDispatch(this.cancelEvent));
            this.confirmButton.onClick.AddListener(() => CloseAndDispatch(this.confirmEvent));
            this.reportButton.onClick.AddListener(() => CloseAndDispatch(this.reportEvent));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.cancelButton.onClick.RemoveAllListeners();
            this.reportButton.onClick.RemoveAllListeners();
            this.confirmButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Both keys go through Translate before display; the header text comes from the base
        /// popup.
        /// </summary>
        public void SetData(string titleKey, string messageKey, Action confirmEvent = null, Action cancelEvent = null, Action reportEvent = null, string confirmButtonText = "")
        {
            this.confirmEvent = confirmEvent;
            this.cancelEvent = cancelEvent;
            this.reportEvent = reportEvent;

            this.messageText.text = messageKey.Translate();
            this.headerText.text = titleKey.Translate();

            if (this.cancelButton != null)
            {
                this.cancelButton.gameObject.SetActive(this.cancelEvent != null);
            }

            // An empty or null confirmButtonText leaves the confirm label as it was.
            if (!string.IsNullOrEmpty(confirmButtonText))
            {
                this.confirmButton.GetComponentInChildren<StandardText>().text = confirmButtonText;
            }

            // Leaving out reportEvent hides the report button, so it cannot fire a null callback.
            this.reportButton.gameObject.SetActive(this.reportEvent != null);
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the callback still runs on the
        /// current frame after the popup has been hidden or marked for removal.
        /// </summary>
        private void CloseAndDispatch(Action callback)
        {
            if (this.CreatedByGUIManager)
            {
                this.Hide();
            }
            else
            {
                Destroy(this.gameObject);
            }

            callback.Dispatch();
        }
    }
}
