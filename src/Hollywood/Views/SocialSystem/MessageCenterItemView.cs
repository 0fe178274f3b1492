/*
 * Shows one message-center entry on its own and handles claiming it. SetData stores the view
 * model, sets up the OK handler again and redraws the panels in the same way as the list row,
 * except for the invitation slider. Pressing OK removes the button's handlers and calls
 * AcceptMessage, which takes one of three routes. In fake-message mode it adjusts the fake
 * counters and collects locally. An entry with no messages is also collected locally. Otherwise it
 * runs a session check first and then queues an accept for each message. Collecting reports the
 * first message's type to tracking, runs the view model's collect command and animates the
 * rewards.
 */
using System;
using Hollywood.Configs;
using Hollywood.Views.Rewards;
using FenbeVex.Controller;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Core.SocialSystem.Messaging;
using FenbeVex.Core.UI;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.CommonUI;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.SocialSystem
{
	public class MessageCenterItemView : UIView
	{
		[Inject]
		private ISocialSystemModel socialSystemModel;

		[Inject]
		private Config config;

		[Inject]
		private ICommandExecutor commandExecutor;

		[Inject]
		private IMessagesModel messagesModel;

		[Inject]
		private IWidgetManager widgetManager;

		[Inject]
		private IClothesLibrary clothesLib;

		[Inject]
		private ITrackingUtilities tracking;

		[SerializeField]
		private ExtendedButton okButton;

		[SerializeField]
		private StandardText titleText;

		[SerializeField]
		private Transform friendImagePanel;

		[SerializeField]
		private FriendAvatarSmallView friendImagePrefab;

		[SerializeField]
		private RewardsWidget rewardsPanel;

		[SerializeField]
		private Color highlightColor;

		[SerializeField]
		private RectTransform InvitationRewardsPanel;

		[SerializeField]
		private StandardText InvitationRewardAmount;

		private MessageCenterItemViewModel viewModel;

		public event System.Action OnMessageCollected;

		public override void Init()
		{
			base.Init();
			ResetOkListener();
		}

		/// <summary>
		/// Removing before adding keeps a single OkButtonHandler subscription, however often Init,
		/// SetData or a failed session check call this.
		/// </summary>
		private void ResetOkListener()
		{
			okButton.onClick.RemoveListener(OkButtonHandler);
			okButton.onClick.AddListener(OkButtonHandler);
		}

		public override void Uninit()
		{
			okButton.onClick.RemoveAllListeners();
			// Clearing the event drops every outside subscriber, so a reused view must be
			// subscribed to again after Init.
			OnMessageCollected = null;
			base.Uninit();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Uninit();
		}

		public void SetData(MessageCenterItemViewModel viewModel)
		{
			// The model is kept because the OK handler reads its Messages and collect command
			// later.
			this.viewModel = viewModel;
			ResetOkListener();
			UpdatePanels();
		}

		private void UpdatePanels()
		{
			friendImagePanel.RemoveChildren();

			rewardsPanel.gameObject.SetActive(viewModel.RewardsPanelActive);
			okButton.gameObject.SetActive(viewModel.OkButtonActive);
			InvitationRewardsPanel.gameObject.SetActive(viewModel.InvitationRewardsActive);

			if (viewModel.RewardsPanelActive)
			{
				AddIRewards();
			}

			titleText.gameObject.SetActive(!string.IsNullOrEmpty(viewModel.Title));
			titleText.TextKey = viewModel.Title;

			viewModel.IsNew = false;

			if (viewModel.FriendProfiles != null)
			{
				friendImagePanel.gameObject.SetActive(true);
				foreach (SocialSystemProfile friendProfile in viewModel.FriendProfiles)
				{
					AddFriendImage(friendProfile);
				}
			}
			else
			{
				friendImagePanel.gameObject.SetActive(false);
			}

			if (viewModel.HighlightedStrings != null)
			{
				string title = viewModel.Title;
				foreach (string highlightedString in viewModel.HighlightedStrings)
				{
					if (!string.IsNullOrEmpty(highlightedString))
					{
						title = title.Replace(highlightedString,
							TextHighlightDataStorage.HighlightText(highlightedString, highlightColor));
					}
				}

				titleText.TextKey = title;
			}
		}

		private void AddFriendImage(SocialSystemProfile friendProfile)
		{
			if (friendProfile == null)
			{
				return;
			}

			FriendAvatarSmallView friendImage = Instantiate(friendImagePrefab, friendImagePanel);
			FriendAvatarSmallView friendImageView = friendImage.GetComponent<FriendAvatarSmallView>();
			friendImageView.Image.Load(friendProfile.PictureUrl);
		}

		private void AddIRewards()
		{
			rewardsPanel.transform.RemoveChildren();

			if (viewModel.Transactions == null)
			{
				return;
			}

			foreach (var reward in viewModel.Transactions)
			{
				rewardsPanel.AddReward(reward.Value, reward.resource, null, string.Empty, false);
			}
		}

		private void OkButtonHandler()
		{
			// Listeners are removed at once so a second tap cannot claim the same messages twice;
			// the listener is restored when new data is set or the session check fails.
			okButton.onClick.RemoveAllListeners();
			AcceptMessage();
		}

		private void AcceptMessage()
		{
			// In fake mode, the first message's type picks which counter changes. An invite lowers
			// the invite count by one, while a coop reward or a gift resets its count to zero.
			// With null Messages, no counter changes.
			if (messagesModel.UseFakeMessages)
			{
				if (viewModel.Messages != null)
				switch (viewModel.Messages.First().type)
				{
					case SocialSystemMessageType.invite:
						messagesModel.FakeInviteCount--;
						break;
					case SocialSystemMessageType.questReward:
						messagesModel.FakeCoopCount = 0;
						break;
					case SocialSystemMessageType.purchasedGift:
						messagesModel.FakeGiftCount = 0;
						break;
				}

				CollectMessage();
				OnMessageCollected.Dispatch();
				return;
			}

			// An entry without messages has nothing to accept on the server, so it is collected at
			// once.
			if (viewModel.Messages == null)
			{
				CollectMessage();
				OnMessageCollected.Dispatch();
				return;
			}

			// On the server path the claim runs only if the session check succeeds; if it fails
			// the button listener is restored. OnMessageCollected is not raised on
			// this path.
			CheckSessionAndRun(() =>
			{
				// Each message's accept act goes into one queue that is performed together.
				// CollectMessage runs after Perform returns.
				ActQueue queue = new ActQueue();
				foreach (SocialSystemMessage message in viewModel.Messages)
				{
					queue.Add(messagesModel.AcceptMessageWithMaxAmount(message));
				}

				queue.Perform();
				CollectMessage();
			});
		}

		/// <summary>
		/// Calls SetDressUpItems with null items and runs the action only when the returned act
		/// succeeds. On failure the OK handler is restored so the player can tap again. On success
		/// with a null action, nothing happens.
		/// </summary>
		private void CheckSessionAndRun(Action action)
		{
			socialSystemModel.SetDressUpItems(null,
				(act) =>
				{
					if (!act.Success || action == null)
					{
						if (!act.Success)
						{
							ResetOkListener();
						}

						return;
					}

					action.Invoke();
				});
		}

		private void CollectMessage()
		{
			// Tracking uses only the first message's type, even when the entry groups several
			// messages.
			if (viewModel.Messages != null)
			{
				MessageCollectedTracking(viewModel.Messages.First().type);
			}

			// A null command from the view model means there is nothing to execute.
			Command cmd = viewModel.ApplyCollectMessageCommand();
			if (cmd != null)
			{
				commandExecutor.Execute(cmd);
			}

			if (rewardsPanel != null)
			{
				rewardsPanel.AnimateResourceReward();
			}
		}

		private void MessageCollectedTracking(SocialSystemMessageType messageType)
		{
			// Only these three types are reported, each under its own label; any other type is not
			// tracked.
			switch (messageType)
			{
				case SocialSystemMessageType.invite:
					tracking.MessageCollected("Invitation");
					break;
				case SocialSystemMessageType.questReward:
					tracking.MessageCollected("Coop Rewards");
					break;
				case SocialSystemMessageType.purchasedGift:
					tracking.MessageCollected("Gift");
					break;
			}
		}
	}
}
