/*
 * Shows a confirm/cancel popup whose header and message text keys and callbacks come from SetData.
 * Either button first hides the popup and then runs its callback. The cancel callback is optional.
 * A general click on the popup goes down the confirm path.
 */
using System;
using FenbeVex.Game.CommonUI;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views
{
	public class ConfirmPopup : PopupView, IConfirmPopup 
	{
		#region Config Variables

		[SerializeField] private ExtendedButton cancelButton;

		[SerializeField] private ExtendedButton confirmButton;

		[SerializeField] private StandardText messageText;

		#endregion

		#region Variables

		private event Action confirmEvent;

		private event Action cancelEvent;

		#endregion

		#region Public

		public override void Init()
		{
			base.Init();
			
			cancelButton.onClick.AddListener(() => { CancelButtonClicked(); });

			confirmButton.onClick.AddListener(() => { ConfirmButtonClicked(); });
		}

		public void SetData(string titleKey, string messageKey, Action confirmEvent,  Action cancelEvent = null)
		{
			this.confirmEvent = confirmEvent;
			this.cancelEvent = cancelEvent;
			messageText.TextKey = messageKey;
			// headerText is not declared here and comes from the PopupView base.
			headerText.TextKey = titleKey;
		}

		#endregion

		#region Private

		private void ConfirmButtonClicked()
		{
			Hide();
			
			confirmEvent.Dispatch();
		}

		private void CancelButtonClicked()
		{
			Hide();
			
			// Only the cancel callback is checked for null, since SetData allows it to be omitted.
			if (cancelEvent != null)
				cancelEvent.Dispatch();
		}

		#endregion

		public override void OnClick()
		{
			base.OnClick();
			
			// A click on the popup itself hides it and runs the confirm callback, the same as
			// pressing the confirm button.
			ConfirmButtonClicked();
		}

		protected override void OnDestroy()
		{
			cancelButton.onClick.RemoveAllListeners();
			confirmButton.onClick.RemoveAllListeners();
			
			base.OnDestroy();
		}
	}
}
