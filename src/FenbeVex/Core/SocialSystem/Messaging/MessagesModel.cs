/*
 * Keeps messages in step between the backend and local storage, and exposes the incoming messages
 * still awaiting action. A sync fetches incoming and then sent messages, merges each list into its
 * storage through the sync model, flushes, resends any local accepts and sends the server lacks,
 * and then republishes the visible list. Send and accept record their count change locally before
 * calling the backend, while reject does so only after the backend succeeds. Storage is created at
 * the first sync, so the other calls need a sync first.
 */
using FenbeVex.Core.Social.Backend.acts;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem.Client;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;
using System;
using System.Collections.Generic;
using Hollywood.Models;
using FenbeVex.Core.Social.Backend.settings;
using Assets.FenbeVex.Core.SocialSystem.Messaging;
using UnityEngine.Assertions;

namespace FenbeVex.Core.SocialSystem.Messaging
{
	public class MessagesModel : Injectable, IMessagesModel, IDisposable
	{
		public event Action OnMessagesUpdated;
		public event Action OnForceLogout;

		/// <summary>
		/// Setting the list raises OnMessagesUpdated when a handler is attached. The constructor's
		/// empty array reports IsReadOnly as true, so Dispose leaves it alone.
		/// </summary>
		public IList<SocialSystemMessage> Messages
		{
			get
			{
				return incomeVisibleMessages;
			}
			private set
			{
				incomeVisibleMessages = value;
				if (OnMessagesUpdated != null)
				{
					OnMessagesUpdated.Dispatch();
				}
			}
		}

		/// <summary>
		/// When false, FlushChanges returns without calling the global model, so local changes stay
		/// in memory only.
		/// </summary>
		public bool EnableStorageFlush { get; set; }

		[Inject] private ISocialSystemClient client;
		[Inject] private GlobalModel globalModel;
		[Inject] private IBackendServiceSettings backendServiceSettings;

		public List<Hollywood.Views.SocialSystem.MessageCenterItemViewModel> ViewModelList { get; set; }

		private List<SocialSystemRemoteMessage> cachedRemoteMessages;

		private bool isBusy;

		private IList<SocialSystemMessage> incomeVisibleMessages;

		/// <summary>
		/// Both storage models share one entity and are told apart by a key made of the user id and
		/// Incoming or Sent.
		/// </summary>
		private IMessagesStorageModel incomeStorageModel { get; set; }
		private IMessagesStorageModel sentStorageModel;

		private ILogger logger = Debug.unityLogger;

		private IMessagesSyncModel messagesSyncModel;

		private bool inited = false;

		public MessagesModel()
		{
			Messages = new SocialSystemMessage[0];
			messagesSyncModel = new MessagesSyncModel();
		}

		/// <summary>
		/// Runs once, at the first sync: the storage models are keyed by the user logged in then.
		/// </summary>
		private void InitIfNeed()
		{
			if (inited)
			{
				return;
			}
			var storage = new MessagesLocalStorageEntity();
			incomeStorageModel = new MessagesStorageModel(storage, backendServiceSettings.ApplicationUserId, MessagesStorageModelType.Incoming);
			sentStorageModel = new MessagesStorageModel(storage, backendServiceSettings.ApplicationUserId, MessagesStorageModelType.Sent);
			inited = true;
		}

		public void Dispose()
		{
			if (cachedRemoteMessages != null)
			{
				cachedRemoteMessages.Clear();
			}
			if (incomeVisibleMessages != null && !incomeVisibleMessages.IsReadOnly)
			{
				incomeVisibleMessages.Clear();
			}
			client.OnForceLogout -= OnForceLogout;
		}

		/// <summary>
		/// Returns a trigger act that fires once: with an error message on the first failed request
		/// or parse, or with no argument once both lists are merged and any lost messages resent.
		/// </summary>
		public IAct SyncMessages()
		{
			InitIfNeed();
			var action = new TriggerAct();
			client.MakeRequest(new GetIncommingMessagesQuery()).TriggerOnComplete<IBackendAct>(incomingRequest =>
			{
				if (!incomingRequest.Success)
				{
					action.Trigger(incomingRequest.ErrorMessage);
					return;
				}
				MessagesContainer messageContainer;
				try
				{
					messageContainer = incomingRequest.GetResponseData<MessagesContainer>();
				}
				catch (Exception e)
				{
					logger.LogError("Parse incomming messages exception", e);
					action.Trigger("Parse incomming messages exception");
					return;
				}

				// The result holds one entry for each accept counted locally but missing on the
				// server, and incoming storage now holds the merged list.
				var outOfSyncIncomeMessages = messagesSyncModel.SyncIncomingMessages(incomeStorageModel, messageContainer.requests);
				client.MakeRequest(new GetSentMessagesQuery()).TriggerOnComplete<IBackendAct>(sentRequest =>
				{
					if (!sentRequest.Success)
					{
						action.Trigger(sentRequest.ErrorMessage);
						return;
					}
					try
					{
						messageContainer = sentRequest.GetResponseData<MessagesContainer>();
					}
					catch (Exception e)
					{
						// Incoming storage is already merged in memory at this point, but it is
						// not flushed, because FlushChanges runs only after both merges.
						logger.LogError("Parse incomming messages exception", e);
						action.Trigger("Parse incomming messages exception");
						return;
					}

					var outOfSyncSentMessages = messagesSyncModel.SyncSentMessages(sentStorageModel, messageContainer.requests);

					FlushChanges();

					// For example, two accepts stored locally against one on the server give one
					// accept request of amount 1, and a local sent count of 3 against the server's
					// 1 gives two send requests.
					var backendActions = SendLostMessages(outOfSyncIncomeMessages, outOfSyncSentMessages);
					// The visible list is refreshed once the batch completes, whatever each
					// request returned, and the act triggers without an error in both branches.
					if (backendActions.Count > 0)
					{
						var batchAction = new BatchBackendAction(backendActions);
						batchAction.TriggerOnComplete<IAct>(act =>
						{
							Messages = GetVisibleMessages();
							action.Trigger();
						});
					}
					else
					{
						Messages = GetVisibleMessages();
						action.Trigger();
					}
				});
			});
			return action;
		}

		/// <summary>
		/// The local sent count rises before the request, so it runs ahead of the server until the
		/// next sync. The sent merge then reports the difference, and that difference is resent.
		/// </summary>
		public IAct SendMessage(SocialSystemMessage message)
		{
			messagesSyncModel.AddMessageDiff(sentStorageModel, message, sentCount: 1);
			Messages = GetVisibleMessages();
			FlushChanges();
			return client.MakeRequest(new SendMessageQuery(message.uid, message.category.ToString(), message.type.ToString(), message.key));
		}

		public IAct AcceptMessage(SocialSystemMessage message, int amount)
		{
			messagesSyncModel.AddMessageDiff(incomeStorageModel, message, acceptedCount: amount);
			Messages = GetVisibleMessages();
			FlushChanges();
			return client.MakeRequest(new AcceptBackendRequest(message, amount));
		}

		/// <summary>
		/// Accepts everything still pending: sent 5 and accepted 2 gives an amount of 3. When no
		/// entry matches or nothing is pending, it returns an already successful act without making
		/// a request.
		/// </summary>
		public IAct AcceptMessageWithMaxAmount(SocialSystemMessage message)
		{
			var incomeMessages = incomeStorageModel.Read();
			var remoteMessage = MessagesSyncModel.FindRemoteMessage(incomeMessages, message);
			if (remoteMessage == null)
			{
				return new SuccessAct();
			}
			var amount = remoteMessage.sentCount - remoteMessage.acceptedCount;
			if (amount < 1)
			{
				return new SuccessAct();
			}
			return AcceptMessage(message, amount);
		}

		/// <summary>
		/// Unlike accept, the local count changes only after the server confirms. A rejection is
		/// stored as an accepted count, so the message disappears from the visible list in the same
		/// way.
		/// </summary>
		public IAct RejectMessage(SocialSystemMessage message, int amount)
		{
			var act = client.MakeRequest(new RejectBackendRequest(message, amount));
			act.TriggerOnComplete<IAct>(action =>
			{
				if (action.Success)
				{
					messagesSyncModel.AddMessageDiff(incomeStorageModel, message, acceptedCount: amount);
					Messages = GetVisibleMessages();
					FlushChanges();
				}
			});
			return act;
		}

		public void UpdateMessages()
		{
			OnMessagesUpdated.Dispatch();
		}
		
		/// <summary>
		/// Sends all requests at once, one per entry, so an entry repeated n times sends n
		/// requests, and each accept has amount 1.
		/// </summary>
		private IList<IBackendAct> SendLostMessages(IEnumerable<SocialSystemMessage> outOfSyncIncomeMessages, IEnumerable<SocialSystemMessage> outOfSyncSentMessages)
		{
			var result = new List<IBackendAct>();
			foreach (var message in outOfSyncIncomeMessages)
			{
				var act = client.MakeRequest(new AcceptBackendRequest(message, 1));
				result.Add(act);
			}

			foreach (var message in outOfSyncSentMessages)
			{
				var act = client.MakeRequest(new SendMessageQuery(message.uid, message.category.ToString(), message.type.ToString(), message.key));
				result.Add(act);
			}
			return result;
		}

		/// <summary>
		/// A message stays visible while its accepted count is below its sent count: 3 sent and 1
		/// accepted is shown, while 2 sent and 2 accepted is skipped.
		/// </summary>
		private List<SocialSystemMessage> GetVisibleMessages()
		{
			var localMessages = incomeStorageModel.Read();
			var result = new List<SocialSystemMessage>();
			foreach (var localMessage in localMessages)
			{
				if (localMessage.acceptedCount >= localMessage.sentCount)
				{
					continue;
				}

				result.Add(localMessage.ToSocialSystemMessage());
			}
			return result;
		}

		private void FlushChanges()
		{
			if (!EnableStorageFlush)
			{
				return;
			}

			globalModel.FlushChanges();
		}

		public bool UseFakeMessages { get; set; }
		public int FakeCoopCount { get; set; }
		public int FakeInviteCount { get; set; }
		public int FakeGiftCount { get; set; }
	}
}
