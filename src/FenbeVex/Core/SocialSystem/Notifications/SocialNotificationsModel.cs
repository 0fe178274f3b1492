/*
 * Builds the list of local social notifications from friend profiles, pending messages and the
 * social system state. Init stores the collaborators and config and starts an empty list. Each
 * Update replaces that list, adds friend cooldown entries, a rewards reminder and a co-op reminder
 * when their conditions hold, and then dispatches OnUpdate. When friends, the messages model or
 * the social model is null, Update only logs, so a call before Init or after Dispose leaves the
 * previous list in place.
 */
#region

using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Core.SocialSystem.Messaging;
using FenbeVex.Utilities;
using UnityEngine;

#endregion

namespace FenbeVex.Core.SocialSystem.Notifications {
	public class SocialNotificationsModel : IDisposable, ISocialNotificationsModel {
		#region ISocialNotificationModel implementation

		public IList<SocialNotification> Notifications { get; set; }
		public event Action OnUpdate;

		public void Init(
			IList<SocialSystemProfile> friends, IMessagesModel messagesModel, ISocialSystemModel socialSystemModel,
			GameConfig config) {
			this.messagesModel = messagesModel;
			this.socialSystemModel = socialSystemModel;
			this.config = config;
			this.friends = friends;
			// Init starts the list empty; each Update rebuilds it from scratch.
			Notifications = new List<SocialNotification>();
		}

		#endregion

		#region IDisposable implementation

		public void Dispose() {
			messagesModel = null;
			config = null;
			friends = null;
		}

		#endregion

		#region ISocialNotificationModel implementation

		/// <summary>
		/// Passing true suppresses the co-op reminder; the other two checks do not depend on the
		/// flag.
		/// </summary>
		public void Update(bool grindquestWasCoop) {
			if (socialSystemModel != null && messagesModel != null && friends != null) {
				Notifications = new List<SocialNotification>();
				CheckFriendGiftingCooldownState();
				CheckMessageCenterClosed();
				CheckGrindQuestPlayed(grindquestWasCoop);

				OnUpdate.Dispatch();
			}
			else {
				Debug.Log("NotificationsModel not properly inited, null values found.");
			}
		}

		#endregion

		#region private stuff

		private ISocialSystemModel socialSystemModel;
		private IMessagesModel messagesModel;
		private GameConfig config;
		private IList<SocialSystemProfile> friends;

		private void CheckFriendGiftingCooldownState() {
			// Add cool down state for friend notification
			foreach (var friend in friends) {
				// Only a positive CoolDownAtTime adds an entry, and readyAt is that stored
				// timestamp itself, not a delay.
				if (friend.CoolDownAtTime > 0) {
					var notification = new SocialNotification(friend.Name, friend.CoolDownAtTime,
						SocialNotificationType.CoopCooldown);

					Notifications.Add(notification);
				}
			}
		}

		private void CheckMessageCenterClosed() {
			// Add message center pending notification
			if (messagesModel.Messages.Count > 0) {
				// Here readyAt is a delay in seconds, not a timestamp: rewardsReminderHours of 24
				// gives 24 * 60 * 60 = 86400.
				var notification = new SocialNotification(
					null,
					config.localNotificationConfig.rewardsReminderHours * 60 * 60,
					SocialNotificationType.RewardsReminder
				);

				Notifications.Add(notification);
			}
		}

		private void CheckGrindQuestPlayed(bool grindquestWasCoop) {
			if (socialSystemModel.FirstLoginCollected && !grindquestWasCoop) { // Check if the player played the grind quest as co-op
				// The delay is in seconds: coopQuestReminderDays of 3 gives 3 * 24 * 60 * 60 =
				// 259200.
				var notification = new SocialNotification(
					null,
					config.localNotificationConfig.coopQuestReminderDays * 24 * 60 * 60,
					SocialNotificationType.CoopReminder
				);

				Notifications.Add(notification);
			}
		}

		#endregion
	}
}
