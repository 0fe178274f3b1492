/*
 * Wraps one QuestModel as a sidebar entry, holding its UI flags (state, selected, locked, new,
 * unlocking). The constructor resolves the command executor and the GlobalModel game resources and
 * subscribes to the quest's viewed event and to applied resource transactions. Both events only
 * re-raise OnQuestUpdated. Dispose must be called to remove those subscriptions. MarkQuestAsViewed
 * sends the viewed command for the wrapped quest.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using Hollywood.Models;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class QuestSidebarItemViewModel : IDisposable, Injectable, IModel
	{
		//injected
		private ICommandExecutor commandExecutor;
		private IGameResourceModel resourceModel;

		//properties
		private QuestModel quest;
		private SidebarState state;
		private bool selected;
		private bool unlockingAnimationShouldPlay;
		private bool locked;
		/// <summary>
		/// Starts true, so every new entry counts as new on the sidebar until cleared.
		/// </summary>
		private bool isNewOnSidebar = true;

		public QuestSidebarItemViewModel(QuestModel quest)
		{
			this.quest = quest;
			commandExecutor = this.Resolve<ICommandExecutor>();
			resourceModel = this.Resolve<GlobalModel>().gameResources;
			quest.OnQuestViewed += OnQuestViewedHandler;
			resourceModel.OnTransactionApplied += OnGameResourceEventHandler;
		}

		public event Action OnQuestUpdated;
		public QuestModel Quest
		{
			get
			{
				return quest;
			}
		}

		public bool IsNewQuest(ITimeProvider timeProvider)
		{
			// True for a quest flagged new, or for a failed quest whose failed timer has run out.
			return quest.NewQuest || (quest.IsFailedTimerOver(timeProvider) && quest.State == QuestStateEnum.Failed);
		}

		public bool IsMysteryQuest
		{
			get
			{
				return quest.config.mysteryQuest;
			}
		}

		public CharacterConfig AffiliatedCharacter
		{
			get
			{
				return quest.config.affiliatedCharacter;
			}
		}

		#region State

		public SidebarState State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}

		public bool IsNewOnSidebar
		{
			get
			{
				return isNewOnSidebar;
			}
			set
			{
				isNewOnSidebar = value;
			}
		}

		public bool UnlockingAnimationShouldPlay
		{
			get
			{
				return unlockingAnimationShouldPlay;
			}
			set
			{
				unlockingAnimationShouldPlay = value;
			}
		}

		public bool Locked
		{
			get
			{
				return locked;
			}
			set
			{
				locked = value;
			}
		}

		#endregion

		public void Dispose()
		{
			quest.OnQuestViewed -= OnQuestViewedHandler;
			// Without this, the resource model would keep calling into a discarded entry on every
			// transaction.
			resourceModel.OnTransactionApplied -= OnGameResourceEventHandler;
		}

		#region Logic

		public void MarkQuestAsViewed()
		{
			commandExecutor.Execute(new QuestViewedCommand(quest), null);
		}

		/// <summary>
		/// Any applied transaction refreshes the entry, whether or not it touches this quest.
		/// </summary>
		private void OnGameResourceEventHandler(TransactionBatch batch)
		{
			OnQuestUpdated.Dispatch();
		}

		private void OnQuestViewedHandler()
		{
			OnQuestUpdated.Dispatch();
		}

		#endregion
	}
}
