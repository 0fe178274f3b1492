/*
 * Merges server message lists into local storage and reports which local changes the server is
 * missing. For incoming messages the server list decides which entries remain, keeping a higher
 * local accepted count. For sent messages the higher sent count wins, and local entries absent on
 * the server are kept. Each missing unit is returned as a separate message, so callers send one
 * request per unit. AddMessageDiff applies a local count change by replacing or appending the
 * matching entry.
 */
using FenbeVex.Core.SocialSystem.Messages;
using System.Collections.Generic;
using System.Linq;

namespace FenbeVex.Core.SocialSystem.Messaging
{
	public class MessagesSyncModel : IMessagesSyncModel
	{
		public MessagesSyncModel()
		{

		}

		public IEnumerable<SocialSystemMessage> SyncIncomingMessages(IMessagesStorageModel storageModel, IEnumerable<SocialSystemRemoteMessage> remoteMessages)
		{
			var result = new List<SocialSystemMessage>();
			// Null input returns no lost messages and leaves storage unchanged.
			if (remoteMessages == null || storageModel == null)
			{
				return result;
			}

			var localMessages = storageModel.Read();

			if (!remoteMessages.Any() && !localMessages.Any())
			{
				return result;
			}

			var rawlocalMessages = new List<SocialSystemRemoteMessage>();

			foreach (var remoteMessage in remoteMessages)
			{
				var localMessage = FindMessage(localMessages, remoteMessage);

				// For example, local accepted 3 against server accepted 1 adds two messages to the
				// result and stores the server entry with accepted 3. Otherwise the server entry
				// is copied as it is.
				if (localMessage != null && localMessage.acceptedCount > remoteMessage.acceptedCount)
				{
					for (int i = 0; i < localMessage.acceptedCount - remoteMessage.acceptedCount; i++)
					{
						result.Add(remoteMessage.ToSocialSystemMessage());
					}

					rawlocalMessages.Add(new SocialSystemRemoteMessage(remoteMessage.uid, remoteMessage.category, remoteMessage.type, remoteMessage.key, remoteMessage.sentCount, localMessage.acceptedCount));
					continue;
				}

				rawlocalMessages.Add(remoteMessage.Clone());
			}
			// Local entries with no matching server entry are not carried over, because the stored
			// list is rebuilt from the server list only.
			storageModel.Update(rawlocalMessages);

			return result;
		}

		public IEnumerable<SocialSystemMessage> SyncSentMessages(IMessagesStorageModel storageModel, IEnumerable<SocialSystemRemoteMessage> remoteMessages)
		{
			var result = new List<SocialSystemMessage>();
			if (remoteMessages == null || storageModel == null)
			{
				return result;
			}

			var localMessages = storageModel.Read();

			if (!remoteMessages.Any() && !localMessages.Any())
			{
				return result;
			}

			var rawlocalMessages = new List<SocialSystemRemoteMessage>();

			foreach (var remoteMessage in remoteMessages)
			{
				var localMessage = FindMessage(localMessages, remoteMessage);

				// For example, local sent 4 against server sent 1 reports three sends and keeps
				// the local entry with all its counts.
				if (localMessage != null && localMessage.sentCount > remoteMessage.sentCount)
				{
					for (int i = 0; i < localMessage.sentCount - remoteMessage.sentCount; i++)
					{
						result.Add(remoteMessage.ToSocialSystemMessage());
					}

					rawlocalMessages.Add(localMessage.Clone());
					continue;
				}

				rawlocalMessages.Add(remoteMessage.Clone());
			}

			// Local entries the server lacks are kept, and each of their sends is reported again:
			// sent 2 gives two results.
			foreach (var localMessage in localMessages)
			{
				var remoteMessage = FindMessage(rawlocalMessages, localMessage);
				if (remoteMessage != null)
				{
					continue;
				}

				for (int i = 0; i < localMessage.sentCount; i++)
				{
					result.Add(localMessage.ToSocialSystemMessage());
				}

				rawlocalMessages.Add(localMessage.Clone());
			}
			storageModel.Update(rawlocalMessages);
			return result;
		}

		/// <summary>
		/// Adds the deltas to the matching stored entry, or starts a new entry at the deltas. For
		/// example, stored sent 2 plus sentCount 1 gives 3. The list is copied with ToList,
		/// changed, then written back through Update.
		/// </summary>
		public void AddMessageDiff(IMessagesStorageModel storageModel, SocialSystemMessage sourceMessage, int sentCount = 0, int acceptedCount = 0)
		{
			var list = storageModel.Read().ToList();
			var bdMessage = FindRemoteMessage(list, sourceMessage);
			SocialSystemRemoteMessage newMessage;
			if (bdMessage == null)
			{
				newMessage = new SocialSystemRemoteMessage(sourceMessage.uid, sourceMessage.category, sourceMessage.type, sourceMessage.key, sentCount, acceptedCount);
			}
			else
			{
				newMessage = new SocialSystemRemoteMessage(sourceMessage.uid, sourceMessage.category, sourceMessage.type, sourceMessage.key, bdMessage.sentCount + sentCount, bdMessage.acceptedCount + acceptedCount);
			}
			ReplaceMessage(list, newMessage);
			storageModel.Update(list);
		}

		/// <summary>
		/// Replaces the first matching entry in place; with no match, the message is appended.
		/// </summary>
		private void ReplaceMessage(IList<SocialSystemRemoteMessage> messages, SocialSystemRemoteMessage message)
		{
			for (int i = 0; i < messages.Count; i++)
			{
				var msg = messages[i];
				if (msg.Equals(message))
				{
					messages[i] = message;
					return;
				}
			}
			messages.Add(message);
		}

		/// <summary>
		/// Matches on uid, category, type and key through SocialSystemMessage.Equals, and returns
		/// the first hit, or null on no match or null input.
		/// </summary>
		public static SocialSystemRemoteMessage FindRemoteMessage(IEnumerable<SocialSystemRemoteMessage> messages, SocialSystemMessage sourceMessage)
		{
			if (messages == null || sourceMessage == null)
			{
				return null;
			}
			
			using (var enumerator = messages.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (sourceMessage.Equals(enumerator.Current))
					{
						return enumerator.Current;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Walks the list the same way as FindRemoteMessage, but compares stored-form messages
		/// using that type's own Equals.
		/// </summary>
		public static SocialSystemRemoteMessage FindMessage(IEnumerable<SocialSystemRemoteMessage> messages, SocialSystemRemoteMessage sourceMessage)
		{
			if (messages == null || sourceMessage == null)
			{
				return null;
			}

			using (var enumerator = messages.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (sourceMessage.Equals(enumerator.Current))
					{
						return enumerator.Current;
					}
				}
				return null;
			}
		}
	}
}
