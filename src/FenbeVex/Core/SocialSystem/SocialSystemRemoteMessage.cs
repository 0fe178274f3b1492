/*
 * A record of a remote message: the identity fields uid, category, type and key, plus sent and
 * accepted counts, all set only by the constructor. Clone rebuilds it from all six values.
 * ToSocialSystemMessage copies only the four identity fields, so the counts are dropped. Both
 * Equals overloads compare just those identity fields, so records that differ only in their counts
 * are equal.
 */
#region

using FenbeVex.Core.SocialSystem.Messages;

#endregion

namespace FenbeVex.Core.SocialSystem {
	public class SocialSystemRemoteMessage {
		public SocialSystemRemoteMessage(
			string uid, SocialSystemMessageCategory category, SocialSystemMessageType type, string key, int sentCount,
			int acceptedCount) {
			this.uid = uid;
			this.category = category;
			this.type = type;
			this.key = key;
			this.sentCount = sentCount;
			this.acceptedCount = acceptedCount;
		}

		public string uid { get; private set; }
		public SocialSystemMessageCategory category { get; private set; }
		public SocialSystemMessageType type { get; private set; }
		public string key { get; private set; }
		public int sentCount { get; private set; }
		public int acceptedCount { get; private set; }

		public SocialSystemRemoteMessage Clone() {
			return new SocialSystemRemoteMessage(uid, category, type, key, sentCount, acceptedCount);
		}

		public SocialSystemMessage ToSocialSystemMessage() {
			var message = new SocialSystemMessage();
			message.uid = uid;
			message.category = category;
			message.type = type;
			message.key = key;

			return message;
		}

		/// <summary>
		/// A null argument throws NullReferenceException. These are overloads, not overrides of
		/// object.Equals, so List.Contains and dictionaries still use reference equality for this
		/// type.
		/// </summary>
		public bool Equals(SocialSystemRemoteMessage message) {
			return uid == message.uid
			       && category == message.category
			       && type == message.type
			       && key == message.key;
		}

		public bool Equals(SocialSystemMessage message) {
			return uid == message.uid
			       && category == message.category
			       && type == message.type
			       && key == message.key;
		}
	}
}
