/*
 * Pairs one quest's static QuestConfig with its mutable QuestVO and derives state, progress and
 * timers from the two. Init must run first, because most members read config or vo without a null
 * check, and only State guards a null vo. Every timer measures from vo.state.timeStamp, which
 * SetState refreshes, so each state change restarts the timers. Events are raised through the
 * Dispatch methods and the NewQuest setter.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.QuestEngine.Models
{
	public class QuestModel : Injectable, IModel
	{
		[JsonIgnore]
		public QuestConfig config { get; private set;}
		
		public QuestVO vo { get; private set; }

		[JsonIgnore]
		public bool IsUnlocked;
		
		public event Action<int, int> OnSpawnTasks;
	    public event Action<int> OnTaskComplete;
	    public event Action OnQuestViewed;
	    public event Action ResetEvent;

		public virtual void DispatchOnSpawnTasks(int startIndex, int endIndex)
		{
			OnSpawnTasks.Dispatch(startIndex, endIndex);
		}

		public void DispatchOnTaskComplete(int value)
		{
			OnTaskComplete.Dispatch(value);
		}
		
		[JsonIgnore]
		public bool NewQuest
		{
			get { return vo.newQuest; }
			// Every assignment raises OnQuestViewed, even one that keeps the same value.
			set
			{
				vo.newQuest = value;
				OnQuestViewed.Dispatch();
			}
		}

		[JsonIgnore]
		public bool ShowPopupAfterQuestComplete = true;

		[JsonIgnore]
		public QuestStateEnum State
		{
			get {
				if (vo == null)
				{
					// A model without a record reports Collected.
					return QuestStateEnum.Collected;
				}
				return vo.state.type;
			}
		}

		public void SetState(QuestStateEnum state, ITimeProvider timeProvider)
		{
			vo.state.type = state;
			// The wait, event, failed and cooldown timers below all count from this stamp.
			vo.state.timeStamp = timeProvider.Timestamp;
		}

		[JsonIgnore]
		public bool IsOpen
		{
			// Unlike IsActive, this counts Failed and leaves out Available.
			get {
				QuestStateEnum state = vo.state.type;
				return state == QuestStateEnum.Accepted
					|| state == QuestStateEnum.Active
					|| state == QuestStateEnum.Failed
					|| state == QuestStateEnum.Finished;
			}
		}

		[JsonIgnore]
		public bool IsActive
		{
			get {
				QuestStateEnum state = vo.state.type;
				return state == QuestStateEnum.Accepted 
					|| state == QuestStateEnum.Active
					|| state == QuestStateEnum.Available
					|| state == QuestStateEnum.Finished;
			}
		}

		[JsonIgnore]
		public bool IsFinished
		{
			get { return vo.state.type == QuestStateEnum.Finished; }
		}

		[JsonIgnore]
		public float Progress
		{
			// For example, 50 of 200 energy gives 0.25. Any amount at or above the requirement
			// gives exactly 1, which also covers energyRequired 0 without a division by zero.
			get { return (vo.spentEnergy < config.energyRequired) ? (float)vo.spentEnergy / config.energyRequired : 1; }
		}

		[JsonIgnore]
		public float PinsProgress
		{
			get
			{
				float progress = GetPinsProgress(vo.completedDesperateTasks);
				return progress;
			}
		}

		public float GetPinsProgress(float completedDesperateTasks)
		{
			// A quest without a quest event counts as fully pinned.
			if (!config.hasQuestEvent())
			{
				return 1f;
			}
			// For example, 3 completed tasks plus 1 desperate task with 8 pins required gives 0.5,
			// and 8 or more gives 1.
			float tasks = vo.completedTasks + completedDesperateTasks;
			int required = config.PinsRequired;
			if (tasks < required)
			{
				return (float) tasks/required;
			}
			else
			{
				return 1f;
			}
		}

		[JsonIgnore]
		public bool IsQuestEventCompleted
		{
			get
			{
				// This is based on energy Progress rather than pins, and the exact compare works
				// because Progress returns the literal 1 once the requirement is met.
				return Progress == 1;
			}
		}

		[JsonIgnore]
		public bool NeedToFindClue
		{
			get
			{
				bool hasClue = config.GetClueConfig() != null;
				return hasClue && !vo.clueTaskRewarded;
			}
		}

		[JsonIgnore]
		public bool HasClueAndRewarded
		{
			get
			{
				bool hasClue = config.GetClueConfig() != null;
				return hasClue && vo.clueTaskRewarded;
			}
		}

		[JsonIgnore]
		public bool IsTutorial
		{
			// True only until the quest has been completed once.
			get { return config.isTutorial && vo.timesQuestCompleted == 0; }
		}

		public void Init(QuestConfig config, QuestVO vo)
		{
			this.config = config;
			this.vo = vo;
		}

		public bool IsEventTimerOver(ITimeProvider timeProvider)
		{
			// A quest with no event duration never reports its event timer as over.
			return config.eventDuration > 0 && GetEventTimeLeft(timeProvider) == 0;
		}
		
		public bool IsWaitTimerOver(ITimeProvider timeProvider)
		{
			// A quest with no wait time counts as already over.
			return config.waitTime <= 0 || GetWaitTimeLeft(timeProvider) == 0;
		}
		
		public bool IsFailedTimerOver(ITimeProvider timeProvider)
		{
			// Any state other than Failed counts as over.
			return (State != QuestStateEnum.Failed) || GetFailedTimeLeft(timeProvider) == 0;
		}
		
		[JsonIgnore]
		public bool HasEventMusic
		{
			get { return config.eventMusic != null; }
		}

		[JsonIgnore]
		public bool HasFinishMusic
		{
			get { return config.finishMusic != null; }
		}

		public int GetWaitTimeLeft(ITimeProvider timeProvider)
		{
			// Zero when there is no wait or the record is already activated, otherwise the time
			// left since the last state stamp.
			return (config.waitTime <= 0 || vo.activated) ? 0 : timeProvider.GetTimeLeft(vo.state.timeStamp, config.waitTime);
		}

		private int GetEventTimeLeft(ITimeProvider timeProvider)
		{
			return timeProvider.GetTimeLeft(vo.state.timeStamp, config.eventDuration);
		}

		public int GetFailedTimeLeft(ITimeProvider timeProvider)
		{
			return timeProvider.GetTimeLeft(vo.state.timeStamp, config.failedWaitTime);
		}

		public int GetCoolDownTimeLeft(ITimeProvider timeProvider)
		{
			return timeProvider.GetTimeLeft(vo.state.timeStamp, config.localCooldown.cooldownSec);
		}

		public int SecondsLeft(ITimeProvider timeProvider)
		{
			// The timer depends on the state. Accepted uses the wait and Active uses the event
			// duration. Failed uses the failed wait unless a local cooldown is active, and in that
			// case Failed and Collected use the cooldown. Every other case returns 0.
			int timeLeft = 0;
			if (State == QuestStateEnum.Accepted)
			{
				timeLeft = GetWaitTimeLeft(timeProvider);
			}
			else if (State == QuestStateEnum.Active)
			{
				timeLeft = GetEventTimeLeft(timeProvider);
			}
			else if (State == QuestStateEnum.Failed && (config.localCooldown == null || !config.localCooldown.active))
			{
				timeLeft = GetFailedTimeLeft(timeProvider);
			}
			else if (State == QuestStateEnum.Failed || State == QuestStateEnum.Collected)
			{
				if (config.localCooldown != null && config.localCooldown.active)
				{
					timeLeft = GetCoolDownTimeLeft(timeProvider);
				}
			}
			return timeLeft;
		}

		public bool QuestCallToActionTypeIsPhone()
		{
			if (config.GetConversations() != null && config.GetConversations().Length > 0)
			{
				// vo.dialogIndex must fall inside the conversations array, or the indexer throws
				// IndexOutOfRangeException.
				QuestConversations c = config.GetConversations()[vo.dialogIndex];
				bool phoneCalledAction = c.callToAction != null && c.callToAction.type == ConversationTypeEnum.Phone;
				return phoneCalledAction;
			}

			return false;
		}

		public System.Collections.Generic.IList<CharacterConfig> GetRequiredCharacters()
		{
			var list = new System.Collections.Generic.List<CharacterConfig>();

			// Collects distinct non-object characters in scene order and skips nulls, then appends
			// the affiliated character last if it is not already in the list.
			foreach (QuestSceneObjects scene in config.GetQuestSceneObjects())
			{
				foreach (QuestCharacter q in scene.questCharacters)
				{
					if (q.character != null && !q.character.isObject && !list.Contains(q.character))
					{
						list.Add(q.character);
					}
			    }
			}

		    if (config.affiliatedCharacter != null && !list.Contains(config.affiliatedCharacter))
		    {
			    list.Add(config.affiliatedCharacter);
			}

		    return list;
		}

		public bool ShowDialogResources()
		{
			// Resources are hidden only for an activated, unfinished quest whose premium arrival
			// option was chosen.
			if (State != QuestStateEnum.Finished && vo.premiumOptionInArrivalConversationSelected && vo.activated)
			{
				return false;
			}
			return true;
		}

		public void DispatchResetEvent()
		{
			ResetEvent.Dispatch();
		}

		[JsonIgnore]
		public bool SpentRelationshipToComplete
		{
			get { return vo.spentRelationship; }
			set { vo.spentRelationship = value; }
		}

		public void SetVOForTesting(QuestVO vo)
		{
			// Swaps the record but keeps the current config.
			this.vo = vo;
		}
	}
}
