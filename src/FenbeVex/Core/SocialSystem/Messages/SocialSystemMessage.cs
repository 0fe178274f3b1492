/*
 * Identifies a message by uid, category, type and key. Json.NET serializes category and type as
 * enum names rather than numbers. Equality against a stored message or another message compares
 * only those four fields. The lookup reads the storage and returns the first stored entry equal to
 * the given message.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace FenbeVex.Core.SocialSystem.Messages
{
	public class SocialSystemMessage
	{
		public string uid;

		[JsonConverter(typeof(StringEnumConverter))] public SocialSystemMessageCategory category;

		[JsonConverter(typeof(StringEnumConverter))] public SocialSystemMessageType type;

		public string key;

		public override string ToString()
		{
			return string.Format("Message (uid: {0}, category: {1}, type: {2}, key: {3})", uid, category, type, key);
		}

		/// <summary>
		/// Reads the argument's fields without a check, so a null argument throws.
		/// </summary>
		public bool Equals(SocialSystemRemoteMessage message)
		{
			return uid == message.uid &&
				   category == message.category &&
				   type == message.type &&
				   key == message.key;
		}

		public bool Equals(SocialSystemMessage message)
		{
			return uid == message.uid &&
				   category == message.category &&
				   type == message.type &&
				   key == message.key;
		}
		public SocialSystemRemoteMessage ToSocialSystemRemoteMessage(FenbeVex.Core.SocialSystem.Messaging.IMessagesStorageModel storageModel, SocialSystemMessage message)
		{
			var storedMessages = storageModel.Read().ToList();
			if (storedMessages == null || message == null)
			{
				return null;
			}
			foreach (var storedMessage in storedMessages)
			{
				// Compares against the message argument, not this instance, and returns the first
				// match in storage order.
				if (message.Equals(storedMessage))
				{
					return storedMessage;
				}
			}
			return null;
		}
	}
}
