/*
 * Data for one pending notification: a friend name that may be null, a readyAt value in seconds,
 * and its type.
 */
#region


#endregion

namespace FenbeVex.Core.SocialSystem.Notifications {
	public class SocialNotification {
		public string friendName;
		public int readyAt;
		public SocialNotificationType type;

		public SocialNotification(string friendName, int readyAt, SocialNotificationType type) {
			this.friendName = friendName;
			this.readyAt = readyAt;
			this.type = type;
		}
	}
}
