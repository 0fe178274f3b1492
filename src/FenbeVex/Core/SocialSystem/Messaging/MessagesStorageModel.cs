/*
 * Gives read and write access to one list inside a shared storage entity, chosen by a key built
 * from the user id and the list type. A list is created empty on the first read or update. Update
 * replaces the list object stored under the key. Several models can share one entity, each working
 * only on its own key.
 */
using FenbeVex.IoC;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.FenbeVex.Core.SocialSystem.Messaging;

namespace FenbeVex.Core.SocialSystem.Messaging
{
	public class MessagesStorageModel : Injectable, IMessagesStorageModel
	{
		private MessagesLocalStorageEntity messagesLocalStorageEntity;
		private string key;

		public MessagesStorageModel(MessagesLocalStorageEntity messagesLocalStorageEntity, string userId, MessagesStorageModelType type)
		{
			if (messagesLocalStorageEntity == null)
			{
				throw new ArgumentNullException("messagesLocalStorageEntity should not be empty");
			}

			if (messagesLocalStorageEntity.messages == null)
			{
				throw new ArgumentNullException("messagesLocalStorageEntity.messages should not be empty");
			}

			if (string.IsNullOrEmpty(userId))
			{
				throw new ArgumentException("userId should not be empty");
			}

			this.messagesLocalStorageEntity = messagesLocalStorageEntity;
			// For example, a user id u1 with type Incoming gives the key u1_Incoming.
			key = GetKey(userId, type);
		}

		private void Create()
		{
			// Dictionary.Add throws on an existing key, so both callers check ContainsKey first.
			messagesLocalStorageEntity.messages.Add(key, new List<SocialSystemRemoteMessage>());
		}

		public IEnumerable<SocialSystemRemoteMessage> Read()
		{
			if (!messagesLocalStorageEntity.messages.ContainsKey(key))
			{
				Create();
			}
			// Returns the stored object itself, not a copy. A later Update stores a new object,
			// and a reference taken earlier does not see it.
			return messagesLocalStorageEntity.messages[key];
		}

		public void Update(IEnumerable<SocialSystemRemoteMessage> messages)
		{
			if (!messagesLocalStorageEntity.messages.ContainsKey(key))
			{
				Create();
			}
			// Stores the caller's enumerable as given, in place of the previous one.
			messagesLocalStorageEntity.messages[key] = messages;
		}

		private static string GetKey(string userId, MessagesStorageModelType type)
		{
			return string.Format("{0}_{1}", userId, type.ToString());
		}
	}
}
