/*
 * Asks the player whether to leave a quest event location, and reports a confirmed leave with the
 * quest and the scene switch parameters. UpdateWidgets builds the cancel and continue buttons, and
 * Init, which uses them, must run after it to set the texts.
 */
using System;
using FenbeVex.UI;
using UnityEngine;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using Hollywood.Views.UI;

namespace Hollywood.Views.QuestsViews {
	public class LeaveQuestEventLocationPopup : PopupView {
		[Inject]
		IResourceUtils resourceUtils;

		[Inject]
		ICheckpointModel checkpoints;

		[Inject]
		GameConfig gameConfig;

		[Inject]
		IWidgetManager widgetManager;

		public StandardText messageText;

		[SerializeField]
		protected Transform buttonsPanel;

		public event Action<QuestModel, SceneSwitchParams> ContinueButtonClicked;

		QuestModel quest;
		SceneSwitchParams sceneEvent;

		protected PopupNextButton4Widget cancelButtonWidget;
		protected PopupNextButton3Widget continueButtonWidget;

		/// <summary>
		/// An incomplete quest gets the plain leave message. A complete quest with a pending clue
		/// or discovery item gets message4 and no continue button. Otherwise it gets message2 with
		/// continuebutton2 when no clue is needed, and message3 when one is.
		/// </summary>
		public void Init(QuestModel model, SceneSwitchParams e) {
			quest = model;
			sceneEvent = e;

			if (headerText != null) {
				headerText.TextKey = "leavequesteventlocationpopup.title";
			}

			this.cancelButtonWidget.Text.TextKey = "leavequesteventlocationpopup.cancelbutton";

			bool isComplete = quest.IsQuestComplete(checkpoints, resourceUtils, gameConfig);
			if(!isComplete) {
				this.messageText.TextKey = "leavequesteventlocationpopup.leave.message";
				this.continueButtonWidget.Text.TextKey = "leavequesteventlocationpopup.continuebutton";
				return;
			}

			bool hasPendingClueOrDiscoveryItem = this.resourceUtils.HasPendingClueOrDiscoveryItem();
			if (hasPendingClueOrDiscoveryItem) {
				this.messageText.TextKey = "leavequesteventlocationpopup.leave.message4";
				// Hiding the continue button leaves cancel as the only choice.
				this.continueButtonWidget.gameObject.SetActive(false);
			} else if (!model.NeedToFindClue) {
				this.messageText.TextKey = "leavequesteventlocationpopup.leave.message2";
				this.continueButtonWidget.Text.TextKey = "leavequesteventlocationpopup.continuebutton2";
			} else {
				this.messageText.TextKey = "leavequesteventlocationpopup.leave.message3";
				this.continueButtonWidget.Text.TextKey = "leavequesteventlocationpopup.continuebutton";
			}
		}

		public override void UpdateWidgets() {
			base.UpdateWidgets();

			// Clearing the panel first keeps repeated calls from stacking buttons.
			this.buttonsPanel.RemoveChildren();

			this.cancelButtonWidget = 
				this.widgetManager.Show<PopupNextButton4Widget>(this.buttonsPanel, false, false, false, false);
			this.cancelButtonWidget.AddListener(this.CancelClickHandler);

			this.continueButtonWidget = 
				this.widgetManager.Show<PopupNextButton3Widget>(this.buttonsPanel, false, false, false, false);
			this.continueButtonWidget.AddListener(this.ContinueClickHandler);
		}

		/// <summary>
		/// Continue hides the popup, then raises ContinueButtonClicked with the values stored by
		/// Init; cancel only hides it.
		/// </summary>
		void ContinueClickHandler() {
			this.Hide();
			if (ContinueButtonClicked != null) {
				ContinueButtonClicked(quest, sceneEvent);
			}
		}

		void CancelClickHandler() {
			this.Hide();
		}
	}
}
