/*
 * Error popup with a header, a message and up to three buttons: cancel, confirm and report. Init
 * must run first to wire the buttons. SetData stores the callbacks and translates the keys. It
 * shows only the buttons whose callback is given and tags the popup's descendants as always
 * clickable. A click closes the popup and runs its callback when windowCanBeClosed is absent or
 * returns true. Otherwise the callback runs without closing, but only if dispatchEvent was set.
 */
namespace Hollywood.Views
{
	using System;
	using FenbeVex.Localization;
	using UnityEngine;
	using UnityEngine.UI;
	using FenbeVex.Utilities;

	public class PreloaderErrorConfirmPopup :
		MonoBehaviour
	{
		[SerializeField]
		private Button cancelButton;

		[SerializeField]
		private Button confirmButton;

		[SerializeField]
		private Button reportButton;

		[SerializeField]
		private Text errorHeaderText;

		[SerializeField]
		private Text messageText;

		private event Action confirmEvent;
		private event Action cancelEvent;
		private event Action reportEvent;

		private Func<bool> windowCanBeClosed;

		public bool CreatedByGUIManager = true;

		public string ConfirmLabel
		{
			set
			{
				// Writes into the first Text found under the confirm button.
				this.confirmButton.GetComponentInChildren<Text>().text = value;
			}
		}

		public bool OkButtonVisibility
		{
			set
			{
				this.confirmButton.gameObject.SetActive(value);
			}
		}

		private bool dispatchEvent;

		public void Init()
		{
			cancelButton.onClick.AddListener(() => this.CloseAndDispatch(this.cancelEvent));
			confirmButton.onClick.AddListener(() => this.CloseAndDispatch(this.confirmEvent));
			reportButton.onClick.AddListener(() => this.CloseAndDispatch(this.reportEvent));
		}

		protected void OnDestroy()
		{
			// Removes every listener on these buttons, including any added outside Init.
			cancelButton.onClick.RemoveAllListeners();
			reportButton.onClick.RemoveAllListeners();       
			confirmButton.onClick.RemoveAllListeners();       
		}

		public void SetData(string titleKey, string messageKey, Action confirmEvent = null, Action cancelEvent = null, Action reportEvent = null, Func<bool> windowCanBeClosed = null, bool dispatchEvent = false)
		{
			this.dispatchEvent = dispatchEvent;
			this.confirmEvent = confirmEvent;
			this.cancelEvent = cancelEvent;
			this.reportEvent = reportEvent;
			this.windowCanBeClosed = windowCanBeClosed;

			messageText.text = messageKey.Translate();
			errorHeaderText.text = titleKey.Translate();
			this.cancelButton.gameObject.SetActive(cancelEvent != null);
			this.reportButton.gameObject.SetActive(reportEvent != null);
			this.confirmButton.gameObject.SetActive(confirmEvent != null);
			// Tags the children of every transform in the popup, so all of its descendants get
			// "AlwaysClickable".
			this.GetComponentsInChildren<Transform>().ForEach(x =>
			{
				x.transform.ForAllChildren(y => y.tag = "AlwaysClickable");
			});
		}

		private void CloseAndDispatch(Action callback)
		{
			if (this.windowCanBeClosed == null || this.windowCanBeClosed())
			{
				// Unity's Destroy defers removal until the end of the frame, so the callback still
				// runs while the popup exists.
				Destroy(this.gameObject);
				callback.Dispatch();
			}
			else if (this.dispatchEvent)
			{
				callback.Dispatch();
			}
		}
	}
}
