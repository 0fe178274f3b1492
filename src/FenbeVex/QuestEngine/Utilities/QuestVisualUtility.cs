using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using static FenbeVex.QuestEngine.Models.QuestVO;
using FenbeVex.QuestEngine.States;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.QuestEngine.UI;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Utilities.Tweening;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
	/// <summary>
	/// Builds and positions the scene objects of quests (characters, props, task pins, dialog
	/// buttons) and handles starting, declining and failing quest events.
	/// </summary>
	public class QuestVisualUtility : Injectable
	{
		private const string REPEATABLE_QUEST_CHARACTER_PLACEHOLDER = "SceneObject_RepeatableQuestPlaceholer";

		private const string DIALOG_BUTTON_PLACEHOLDER = "SceneObject_1";

		[Inject]
		private IRandom random;

		[Inject]
		private GlobalViewModel viewModel;

		[Inject]
		private ISocialSystemModel socialSystemModel;

		[Inject]
		private IClothesLibrary clothesLibrary;

		[Inject]
		private IColorsLibrary colorsLibrary;

		[Inject]
		private ITween tween;

		[Inject]
		private ILogger logger;

		private DialogVisualUtility dialogVisualUtility;

		private const int DIFFX_DISTANCE = 30;

		public QuestVisualUtility()
		{
			dialogVisualUtility = new DialogVisualUtility();
		}

		private IEnumerable<QuestModel> FindQuestsInCorrectStateAndNotTunedDown(IEnumerable<QuestModel> quests, ITimeProvider timeProvider)
		{
			foreach (QuestModel quest in quests)
			{
				bool result = false;
				// A quest passes in Available, Active or Finished, or in Accepted once its wait
				// timer is over.
				bool properState = quest.State == QuestStateEnum.Available || (quest.State == QuestStateEnum.Accepted && quest.IsWaitTimerOver(timeProvider)) || quest.State == QuestStateEnum.Active || quest.State == QuestStateEnum.Finished;
				// Repeatable quests always pass, whatever their state.
				result = (properState || quest.config.type == QuestTypeEnum.Repeatable);
				if (result)
				{
					yield return quest;
				}
			}
		}

		public IEnumerable<QuestModel> GetAllActiveQuests(IQuestsModel questsModel, IQuestUtilities questUtils, ITimeProvider timeProvider, bool includePending = false)
		{
			// With includePending set, only Active quests are kept. Otherwise a quest is also kept
			// when SecondsLeft is zero, whatever its state.
			System.Func<QuestModel, bool> predicateWithPending = (QuestModel x) => x.State == QuestStateEnum.Active;
			System.Func<QuestModel, bool> predicateWithoutPendings = (QuestModel x) => x.SecondsLeft(timeProvider) == 0 || x.State == QuestStateEnum.Active;
			IEnumerable<QuestModel> allQuests = questsModel.AllNonStoryQuests.FindAll(includePending ? predicateWithPending : predicateWithoutPendings);
			foreach (QuestModel quest in allQuests)
			{
				yield return quest;
			}
			// The current story quest is yielded after the non-story quests, with no state check.
			// Callers that need a state have to filter it themselves.
			QuestModel curStoryQuest = questUtils.CurrentStoryQuestModel;
			if (curStoryQuest != null)
			{
				yield return curStoryQuest;
			}
		}

		public IEnumerable<QuestModel> GetAllAcceptedQuestsWithWaitTimer(IQuestsModel questsModel, IQuestUtilities questUtils, ITimeProvider timeProvider, string sceneName = null)
		{
			// A quest is kept only if it is Accepted, its wait timer is still running, and its
			// Accepted location is the given scene.
			System.Func<QuestModel, bool> predicateWithSceneName = (QuestModel x) => x.State == QuestStateEnum.Accepted && !x.IsWaitTimerOver(timeProvider) && x.GetQuestStateLocation(QuestStateEnum.Accepted).SceneName == sceneName;
			System.Func<QuestModel, bool> predicateWithoutSceneName = (QuestModel x) => x.State == QuestStateEnum.Accepted && !x.IsWaitTimerOver(timeProvider);
			System.Func<QuestModel, bool> predicate = (sceneName != null) ? predicateWithSceneName : predicateWithoutSceneName;
			IEnumerable<QuestModel> allQuests = questsModel.AllNonStoryQuests.FindAll(predicate);
			foreach (QuestModel quest in allQuests)
			{
				yield return quest;
			}
			QuestModel curStoryQuest = questUtils.CurrentStoryQuestModel;
			// The story quest goes through the same predicate as the others, so the scene filter
			// applies to it too.
			if (curStoryQuest != null && predicate(curStoryQuest))
			{
				yield return curStoryQuest;
			}
		}

		private LocationConfig GetDoorAtAccepted(QuestConfig quest, LocationConfig acceptedLocation)
		{
			LocationConfig locationConfig = null;
			// A door is looked up only when the accepted location is outdoors. Indoors, or with no
			// location, this returns null.
			if (acceptedLocation != null && acceptedLocation.outdoor)
			{
				QuestSceneObjects questSceneObjects = quest.questSceneObjects.Find((QuestSceneObjects x) => x != null && x.state == QuestStateEnum.Accepted);
				HouseConfig inFrontOfHouse = questSceneObjects.inFrontOfHouse;
				if (inFrontOfHouse != null)
				{
					locationConfig = inFrontOfHouse.streetRoom;
				}
			}
			return locationConfig;
		}

		public QuestSceneObjects[] GetCurrentQuestSceneObjects(QuestModel quest, bool filterBySceneName, string curSceneName)
		{
			// A scene object is kept if its state matches the quest's state. Active and Repeatable
			// quests keep every scene object.
			QuestSceneObjects[] array = quest.config.questSceneObjects.ToArray();
			IList<QuestSceneObjects> source = array.FindAll(delegate(QuestSceneObjects sceneObject)
			{
				bool result;
				// Without scene filtering, the state match alone decides.
				if (!filterBySceneName)
				{
					result = quest.State == sceneObject.state || quest.State == QuestStateEnum.Active || quest.config.type == QuestTypeEnum.Repeatable;
				}
				else if (sceneObject.location != null)
				{
					bool isInScene = false;
					LocationConfig questStateLocation = quest.GetQuestStateLocation(quest.State);
					if (questStateLocation != null)
					{
						isInScene = (curSceneName == questStateLocation.SceneName);
					}
					bool charactersPresent = CharactersPresentInSceneAfterTransition(quest, sceneObject.questCharacters, curSceneName);
					// With filtering, the scene object must belong to the current scene. An Active
					// quest also counts when one of its characters moves into this scene by a
					// location transition.
					result = isInScene || (quest.State == QuestStateEnum.Active && charactersPresent);
					if (result)
					{
						result = quest.State == sceneObject.state || quest.State == QuestStateEnum.Active || quest.config.type == QuestTypeEnum.Repeatable;
						// A Finished quest still shows its Accepted scene objects in that scene.
						result = result || (quest.State == QuestStateEnum.Finished && sceneObject.state == QuestStateEnum.Accepted);
					}
				}
				else
				{
					// When filtering by scene, scene objects with no location are always dropped.
					result = false;
				}
				return result;
			});
			return source.ToArray();
		}

		public bool IsInFinishedScene(QuestModel quest, string curSceneName)
		{
			bool result = false;
			LocationConfig questStateLocation = quest.GetQuestStateLocation(quest.State);
			if (questStateLocation != null)
			{
				result = (curSceneName == questStateLocation.SceneName);
			}
			return result;
		}

		private Conversation GetCurrentConversation(QuestModel quest)
		{
			// Available uses the call-to-action conversation, Accepted the arrival, Finished the
			// end event. Every other state has no conversation.
			switch (quest.State)
			{
			case QuestStateEnum.Available:
				return quest.GetCallToActionConversation();
			case QuestStateEnum.Accepted:
				return quest.GetArrivalConversation();
			case QuestStateEnum.Finished:
				return quest.GetEndEventConversation();
			default:
				return null;
			}
		}

		public IList<QuestTaskPin> GetTaskPins(QuestConfig questConfig)
		{
			QuestSceneObjects questSceneObjects = questConfig.questSceneObjects.Find((QuestSceneObjects x) => x.state == QuestStateEnum.Accepted);
			return questSceneObjects?.questTaskPins;
		}

		public QuestCharacter GetStartDialogCharacter(QuestModel quest, IEnumerable<QuestCharacter> spawnedCharacters, ICharacterCollectionConfig characters)
		{
			// A character flagged startDialog wins. Next comes the speaker of the quest-state
			// conversation's root dialog, then the player character. The result is null when none
			// of them was spawned.
			QuestCharacter questCharacter = spawnedCharacters.Find((QuestCharacter x) => x.startDialog);
			if (questCharacter == null)
			{
				Conversation questStateConversation = GetQuestStateConversation(quest);
				if (questStateConversation != null)
				{
					Dialog rootDialog = questStateConversation.GetRootDialog();
					questCharacter = spawnedCharacters.Find((QuestCharacter x) => x.character == rootDialog.character);
				}
			}
			if (questCharacter == null)
			{
				CharacterConfig playerConfig = characters.GetCharacterConfig("CharacterData_PlayerF");
				questCharacter = spawnedCharacters.Find((QuestCharacter x) => x.character == playerConfig);
			}
			return questCharacter;
		}

		public Conversation GetQuestStateConversation(QuestModel quest)
		{
			Conversation result;
			// vo.dialogIndex selects which set of conversations this quest run uses.
			QuestConversations questConversations = (quest.config.GetConversations().Length > 0) ? quest.config.GetConversations()[quest.vo.dialogIndex] : null;
			if (quest.State == QuestStateEnum.Available)
			{
				result = questConversations.callToAction;
			}
			else if (quest.State == QuestStateEnum.Accepted || quest.State == QuestStateEnum.Active || quest.config.type == QuestTypeEnum.Repeatable)
			{
				// Active, Accepted and Repeatable quests all use the arrival conversation.
				result = questConversations.arrival;
			}
			else
			{
				result = null;
			}
			return result;
		}

		public IEnumerable<QuestModel> AllQuestsWithCallToActionsSetToPhone(IEnumerable<QuestModel> list, string curSceneName)
		{
			IEnumerable<QuestModel> enumerable = list.FindAll(delegate(QuestModel x)
			{
				bool result = x.State == QuestStateEnum.Available && QuestCallToActionTypeIsPhone(x);
				return result && CanStartQuestPhoneCallInScene(x.config, curSceneName);
			});
			return enumerable;
		}

		public bool CanStartQuestPhoneCallInScene(QuestConfig quest, string curSceneName)
		{
			// A phone call to action starts only outside the quest's Accepted scene. In that scene
			// the quest is met in person.
			bool result = !curSceneName.Equals(quest.GetQuestStateSceneName(QuestStateEnum.Accepted));
			return result;
		}

		public QuestModel FindQuestModelByDiscoveryItem(GameResourceConfig config, IQuestsModel questsModel)
		{
			QuestModel result = questsModel.AllQuests.Find((QuestModel x) => x.config.GetClueConfig() == config);
			return result;
		}

		public IList<CharacterConfig> GetRequiredCharacters(QuestModel quest)
		{
			List<CharacterConfig> list = new List<CharacterConfig>();
			foreach (QuestSceneObjects questSceneObject in quest.config.questSceneObjects)
			{
				foreach (QuestCharacter questCharacter in questSceneObject.questCharacters)
				{
					// Object-type characters and duplicates are left out, so the list holds each
					// required character once.
					if (questCharacter.character != null && !questCharacter.character.isObject && !list.Contains(questCharacter.character))
					{
						list.Add(questCharacter.character);
					}
				}
			}
			// The affiliated character is added even if no scene object uses it.
			if (quest.config.affiliatedCharacter != null && !list.Contains(quest.config.affiliatedCharacter))
			{
				list.Add(quest.config.affiliatedCharacter);
			}
			return list;
		}

		private bool ConversationHasTransition(Conversation conversation)
		{
			DialogBase dialogBase = conversation.dialogs.Find((DialogBase x) => x.locationTransition != null && x.locationTransition.location != null);
			return dialogBase != null;
		}

		private CharacterConfig[] GetAllQuestCharacters(QuestModel quest, QuestStateEnum state)
		{
			List<CharacterConfig> list = new List<CharacterConfig>();
			QuestSceneObjects questSceneObjects = quest.config.questSceneObjects.Find((QuestSceneObjects x) => x.state == state);
			foreach (QuestCharacter questCharacter in questSceneObjects.questCharacters)
			{
				list.Add(questCharacter.character);
			}
			return list.ToArray();
		}

		private CharacterConfig[] GetInitialCharactersInState(QuestModel quest, QuestStateEnum state)
		{
			List<CharacterConfig> list = new List<CharacterConfig>();
			QuestSceneObjects questSceneObjects = quest.config.questSceneObjects.Find((QuestSceneObjects x) => x.state == state);
			foreach (QuestCharacter questCharacter in questSceneObjects.questCharacters)
			{
				// Only characters that are present from the start count. Those brought in by a
				// location transition are skipped.
				if (questCharacter.LocationTransition == null)
				{
					list.Add(questCharacter.character);
				}
			}
			return list.ToArray();
		}

		private bool CharacterUsedInConversation(QuestModel quest, CharacterConfig character)
		{
			// Only the Accepted and Finished states have a conversation checked here. Every other
			// state answers false.
			switch (quest.State)
			{
			case QuestStateEnum.Accepted:
				return CharacterUsedInConversation(quest.GetArrivalConversation(), character);
			case QuestStateEnum.Finished:
				return CharacterUsedInConversation(quest.GetEndEventConversation(), character);
			default:
				return false;
			}
		}

		private bool CharacterUsedInConversation(Conversation conversation, CharacterConfig character)
		{
			bool result = conversation != null && conversation.dialogs.Contains((DialogBase x) => x.character == character);
			return result;
		}

		public bool ShouldGrindQuestAutoCall(GlobalViewModel viewModel, IQuestsModel questsModel, QuestConfig questToActivateGeindQuestsConfig)
		{
			QuestModel quest = questsModel.GetQuest(questToActivateGeindQuestsConfig);
			// Auto-call is considered only while no quest is active, no conversation is showing,
			// and the given quest is Collected.
			if (quest != null && quest.State == QuestStateEnum.Collected && viewModel.quests.ActiveQuest == null && !viewModel.quests.ConversationShown)
			{
				bool flag = questsModel.grindQuestModel.Quests.Contains((QuestModel x) => x.State == QuestStateEnum.Available || x.State == QuestStateEnum.Active || x.State == QuestStateEnum.Accepted);
				// The call is suppressed while any grind quest is Available, Active or Accepted.
				return !flag;
			}
			return false;
		}

		private bool QuestCallToActionTypeIsPhone(QuestModel quest)
		{
			if (quest.config.GetConversations() != null && quest.config.GetConversations().Length > 0)
			{
				QuestConversations questConversations = quest.config.GetConversations()[quest.vo.dialogIndex];
				bool result = questConversations.callToAction != null && questConversations.callToAction.type == ConversationTypeEnum.Phone;
				return result;
			}
			return false;
		}

		public IEnumerable<QuestModel> GetAllAcceptedQuests(IQuestsModel questsModel)
		{
			IEnumerable<QuestModel> enumerable = questsModel.AllQuests.FindAll((QuestModel x) => x.State == QuestStateEnum.Accepted);
			return enumerable;
		}

		public bool IsTutorialComplete(IQuestUtilities questUtils)
		{
			if (questUtils != null)
			{
				EpisodeConfig currentEpisode = questUtils.CurrentEpisode;
				return currentEpisode != null && currentEpisode.id > 0;
			}
			return false;
		}

		public static Tuple<QuestDialogPlayingState.QuestDialogState, QuestModel> GetQuestToProcess(IEnumerable<QuestModel> quests, string sceneName, bool autoStardEnabled)
		{
			// Priority order: a Finished quest first, then an Accepted quest event with no arrival
			// conversation in its own Accepted scene, then (when auto start is enabled) an
			// Available or auto-start Accepted quest, then an Accepted quest with a phone arrival.
			// Otherwise the result is None with a null quest.
			QuestModel questModel = quests.Find((QuestModel x) => x.State == QuestStateEnum.Finished);
			if (questModel != null)
			{
				return new Tuple<QuestDialogPlayingState.QuestDialogState, QuestModel>(QuestDialogPlayingState.QuestDialogState.Finished, questModel);
			}
			QuestModel questModel2 = quests.Find(delegate(QuestModel x)
			{
				if (x.State == QuestStateEnum.Accepted && x.config.IsQuestEvent())
				{
					QuestConfig config = x.config;
					QuestConversations questConversations = (config.GetConversations().Length > 0) ? config.GetConversations()[x.vo.dialogIndex] : null;
					bool flag = questConversations != null && questConversations.arrival != null;
					// An event without an arrival conversation can only go straight to its arrival
					// state in its Accepted scene.
					if (!flag && sceneName == x.config.GetQuestStateSceneName(QuestStateEnum.Accepted))
					{
						return true;
					}
				}
				return false;
			});
			if (questModel2 != null)
			{
				return new Tuple<QuestDialogPlayingState.QuestDialogState, QuestModel>(QuestDialogPlayingState.QuestDialogState.Arrival, questModel2);
			}
			if (autoStardEnabled)
			{
				QuestModel questModel3 = quests.Find(delegate(QuestModel x)
				{
					if (x.State == QuestStateEnum.Available)
					{
						return true;
					}
					if (x.State == QuestStateEnum.Accepted && x.config.autoStartArrivalConversation)
					{
						return true;
					}
					return false;
				});
				if (questModel3 != null)
				{
					return new Tuple<QuestDialogPlayingState.QuestDialogState, QuestModel>(QuestDialogPlayingState.QuestDialogState.Arrival, questModel3);
				}
			}
			QuestModel questModel4 = quests.Find(delegate(QuestModel x)
			{
				QuestConfig config = x.config;
				QuestConversations questConversations = (config.GetConversations().Length > 0) ? config.GetConversations()[x.vo.dialogIndex] : null;
				bool flag = questConversations != null && questConversations.arrival != null;
				return x.State == QuestStateEnum.Accepted && flag && questConversations.arrival.type == ConversationTypeEnum.Phone;
			});
			if (questModel4 != null)
			{
				return new Tuple<QuestDialogPlayingState.QuestDialogState, QuestModel>(QuestDialogPlayingState.QuestDialogState.PhoneArrival, questModel4);
			}
			return new Tuple<QuestDialogPlayingState.QuestDialogState, QuestModel>(QuestDialogPlayingState.QuestDialogState.None, null);
		}

		public void CheckForGoalQuests(IQuestsModel questsModel, IQuestUtilities questUtils, IGameResourceModel resModel, IResourceUtils resUtils, System.Action<QuestModel> callback)
		{
			// Only quests that acquire resources are checked. They complete once the player holds
			// every resource goal and the Finished state reports no errors.
			IList<QuestModel> allActiveQuests = questUtils.GetAllActiveQuests(new QuestTypeEnum[0]);
			foreach (QuestModel item in allActiveQuests)
			{
				if (item.config.goalType == QuestGoalType.AcquireResources && resUtils.PlayerHasAllResourceGoals(item))
				{
					CommandError[] questStateErrors = resUtils.GetQuestStateErrors(item.config, QuestStateEnum.Finished, resModel, questsModel);
					if (questStateErrors.Length == 0)
					{
						if (item.State != QuestStateEnum.Finished && item.State != QuestStateEnum.Collected)
						{
							// Finish has to come before Collect, because the quest moves through
							// Finished on its way to Collected.
							item.Finish();
							item.Collect();
						}
						else if (item.State == QuestStateEnum.Finished && callback != null)
						{
							callback.Dispatch(item);
						}
					}
				}
			}
		}

		public void HideAllCharactersExceptForThisQuest(QuestModel quest, GlobalViewModel viewModel, float time)
		{
			if (!viewModel.quests.questsView.ContainsKey(quest))
			{
				return;
			}
			Dictionary<QuestCharacter, GameObject> dictionary = viewModel.quests.questsView[quest].spawnedCharactersToView;
			// Every character spawned for this quest is kept visible, and all other cached
			// characters are hidden.
			CharacterConfig[] exceptions = (from x in dictionary
				select x.Key.character).ToArray();
			viewModel.quests.cachedCharacters.HideAllCharactersExcept(exceptions, time);
		}

		private bool CanAddCharacter(QuestSceneObjects questSceneObjects, QuestModel quest, QuestCharacter questCharacter, LocationTransitionConfig locationTransition, string curSceneName, bool currentDialogHasCharacter)
		{
			bool flag = true;
			// When the scene object belongs to another state than the quest, the character shows
			// only if the current conversation uses it. A transition-bound character shows only in
			// the scene it transitions to.
			if (questSceneObjects.state != quest.State)
			{
				flag = CharacterUsedInConversation(quest, questCharacter.character);
				if (questSceneObjects.state != QuestStateEnum.Finished && questCharacter.LocationTransition != null && questCharacter.LocationTransition.location != null)
				{
					flag = (questCharacter.LocationTransition.location.SceneName == curSceneName);
				}
				else if (!flag)
				{
					if (quest.State == QuestStateEnum.Finished)
					{
						if (questSceneObjects.state == QuestStateEnum.Accepted || questSceneObjects.state == QuestStateEnum.Finished)
						{
							// A Finished quest can still show its Accepted or Finished characters
							// in their own scene.
							flag = questSceneObjects.location.SceneName.Equals(curSceneName);
							if (flag)
							{
								flag = CanAddCharacterInActiveAndFinihsedStates(quest, questCharacter, questSceneObjects);
							}
						}
					}
					else if (quest.State == QuestStateEnum.Active && questSceneObjects.state == QuestStateEnum.Accepted)
					{
						flag = questSceneObjects.location.SceneName.Equals(curSceneName);
						if (flag)
						{
							flag = CanAddCharacterInActiveAndFinihsedStates(quest, questCharacter, questSceneObjects);
						}
					}
					else if (quest.config.type == QuestTypeEnum.Repeatable && quest.State == QuestStateEnum.Collected && questSceneObjects.state == QuestStateEnum.Accepted)
					{
						flag = questSceneObjects.location.SceneName.Equals(curSceneName);
					}
				}
			}
			else if (questCharacter.LocationTransition != null)
			{
				if (locationTransition != null && questCharacter.LocationTransition.location != locationTransition.location)
				{
					flag = false;
				}
				else
				{
					flag = currentDialogHasCharacter;
				}
			}
			else if (locationTransition != null)
			{
				// During a location transition, characters without a transition of their own are
				// not placed.
				flag = false;
			}
			else
			{
				flag = questSceneObjects.location.SceneName.Equals(curSceneName);
			}
			return flag;
		}

		private bool CanAddCharacterInActiveAndFinihsedStates(QuestModel quest, QuestCharacter questCharacter, QuestSceneObjects questSceneObjects)
		{
			Conversation arrivalConversation = quest.GetArrivalConversation();
			if (arrivalConversation != null)
			{
				// Characters bound to the last transition of the arrival conversation take over
				// from the rest of their scene object. Once any exist, the others are refused.
				List<DialogBase> list = arrivalConversation.dialogs.FindAll((DialogBase x) => x.locationTransition);
				if (list.Count > 0)
				{
					LocationTransitionConfig lastTransition = list.Last().locationTransition;
					if (lastTransition != null)
					{
						List<QuestCharacter> list2 = questSceneObjects.questCharacters.FindAll((QuestCharacter x) => x.LocationTransition != null && x.LocationTransition == lastTransition);
						if (list2.Count > 0)
						{
							QuestCharacter item = list2.Find((QuestCharacter x) => x == questCharacter);
							if (item == null)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		public bool ShowDialogResources(QuestModel quest)
		{
			// Dialog resources are hidden only for an activated, unfinished quest where the
			// premium arrival option was chosen.
			if (quest.State != QuestStateEnum.Finished && quest.vo.premiumOptionInArrivalConversationSelected && quest.vo.activated)
			{
				return false;
			}
			return true;
		}

		public DialogPosition GetDialogPosition(QuestModel quest, Dialog rootDialog, ICharacterCollectionConfig characters)
		{
			DialogPosition result = new DialogPosition();
			try
			{
				if (quest == null)
				{
					this.logger.LogWarning("Error in DialogPosition GetDialogPosition: Quest can not be null", null);
				}
				else
				{
					QuestsObjectsView questsObjectsView = viewModel.QuestsObjectsView;
					Transform parent = (questsObjectsView != null) ? questsObjectsView.transform : null;
					if (viewModel.quests.questsView != null && viewModel.quests.questsView.ContainsKey(quest))
					{
						QuestVisualModel questVisualModel = viewModel.quests.questsView[quest];
						QuestCharacter questCharacter = null;
						foreach (KeyValuePair<QuestCharacter, GameObject> item in questVisualModel.spawnedCharactersToView)
						{
							// If several spawned characters match the root dialog speaker, the
							// last match wins.
							if (item.Key.character == rootDialog.character)
							{
								questCharacter = item.Key;
							}
						}
						if (questCharacter == null)
						{
							// The fallback is the player character, as in GetStartDialogCharacter.
							CharacterConfig playerConfig = characters.GetCharacterConfig("CharacterData_PlayerF");
							questCharacter = questVisualModel.spawnedCharactersToView.Find((KeyValuePair<QuestCharacter, GameObject> x) => x.Key.character == playerConfig).Key;
						}
						if (questVisualModel.spawnedCharactersToView != null && questVisualModel.spawnedCharactersToView.ContainsKey(questCharacter))
						{
							GameObject characterGameObject = questVisualModel.spawnedCharactersToView[questCharacter];
							result.parent = parent;
							result.pointerRight = (questCharacter.Direction == DirectionEnum.Right);
							result.position = GetDialogPosition(questCharacter, characterGameObject, viewModel.PokerScene);
						}
					}
					else
					{
						string text = "null";
						if (quest != null)
						{
							text = quest.config.name;
						}
						string text2 = "null";
						if (rootDialog != null && rootDialog.paretConversation != null)
						{
							text2 = rootDialog.paretConversation.name;
						}
						this.logger.LogWarning("Error in ConversationManager/GetDialogCoordinates in Quest: " + text + " Conversation: " + text2, null);
					}
				}
			}
			catch (System.Exception ex)
			{
				this.logger.LogWarning("Error in DialogPosition GetDialogPosition: " + ex.Message, null);
			}
			return result;
		}

		public QuestVisualModel CreateSceneObjects(IDressUpHelper dressUpHelper, QuestModel quest, string curSceneName, bool isPokerScene, bool filerBySceneName, Transform questsObjectsTranform, Transform tasksPinsTransform, QuestCharactersCache characterCache, ICharacterCollectionConfig characters, Dictionary<QuestSceneObjects, SpawnedQuestSceneObjects> spawnedSceneQuestObjects, ConversationManager conversationManager, IResourceManager resManager, IWidgetManager widgetManager, ILocalizationManager localization, ICharacterFactory characterFactory, DefaultCharacterManager defaultCharacterManager, PopUpManager popupManager, bool outside, bool fadeOtherCharacters, int taskClickAmount)
		{
			QuestVisualModel questVisualModel = new QuestVisualModel();
			LocationTransitionConfig locationTransition = conversationManager.locationTransition;
			if (locationTransition != null)
			{
				// While a location transition runs, characters are placed as indoors.
				outside = false;
			}
			QuestSceneObjects[] currentQuestSceneObjects = GetCurrentQuestSceneObjects(quest, filerBySceneName, curSceneName);
			bool currentDialogHasCharacter = conversationManager.currentDialog != null;
			IList<QuestTaskPin> taskPins = GetTaskPins(quest.config);
			// Progress entries whose taskId has no pin are dropped. For example, with 3 pins, task
			// ids 0..2 get pins and id 3 is ignored.
			IList<TaskProgress> source = quest.vo.tasksProgress.FindAll((TaskProgress x) => taskPins != null && x.taskId < taskPins.Count);
			IEnumerable<QuestTaskPin> questTaskPins = source.Select((TaskProgress x) => taskPins[x.taskId]);
			if (taskPins != null)
			{
				foreach (QuestTaskPin item in questTaskPins)
				{
					ITaskPinView taskPinView = AddTaskPin(item, tasksPinsTransform, widgetManager, localization, taskClickAmount);
					questVisualModel.taskPins.Add(taskPinView);
				}
			}
			questVisualModel.charactersUsedInQuest = new List<CharacterConfig>();
			Dictionary<QuestCharacter, SpawnedQuestSceneObjects> dictionary = new Dictionary<QuestCharacter, SpawnedQuestSceneObjects>();
			questVisualModel.spawnedCharactersToView = new Dictionary<QuestCharacter, GameObject>();
			QuestSceneObjects[] array = currentQuestSceneObjects;
			foreach (QuestSceneObjects questSceneObjects in array)
			{
				// Each call replaces the spawn record of that scene object, so earlier dialog
				// buttons of that record are no longer tracked here.
				SpawnedQuestSceneObjects spawnedQuestSceneObject = spawnedSceneQuestObjects[questSceneObjects] = new SpawnedQuestSceneObjects();
				List<QuestCharacter> list = questSceneObjects.questCharacters.FindAll((QuestCharacter x) => x.character != null);
				List<QuestCharacter> list2 = list;
				if ((quest.State == QuestStateEnum.Active || quest.State == QuestStateEnum.Finished) && questSceneObjects.state == QuestStateEnum.Accepted)
				{
					Conversation arrivalConversation = quest.GetArrivalConversation();
					if (arrivalConversation != null && arrivalConversation.HasLocationTransition)
					{
						// For an Active or Finished quest whose arrival moves location, characters
						// transitioning into this scene replace the scene object's list. If there
						// are none, the full list is kept.
						List<QuestCharacter> list3 = list.FindAll((QuestCharacter x) => x.LocationTransition != null && x.LocationTransition.location.SceneName == curSceneName);
						list2 = ((list3.Count <= 0) ? list : list3);
					}
				}
				foreach (QuestCharacter item2 in list2)
				{
					bool flag = CanAddCharacter(questSceneObjects, quest, item2, locationTransition, curSceneName, currentDialogHasCharacter);
					bool flag2 = false;
					// A quest event in transition may also spawn a stay-behind character from its
					// Accepted scene, but only when fewer characters transition than stay. That
					// character is then faded out.
					if (!flag && quest.config.IsQuestEvent() && locationTransition != null && questSceneObjects.state == QuestStateEnum.Accepted && item2.LocationTransition == null)
					{
						bool flag3 = NumberOfSceneObjectsAfterTransitionIsLess(quest.config, item2);
						if (flag3)
						{
							flag2 = true;
						}
					}
					if (flag || flag2)
					{
						bool isFinished = questSceneObjects.state == QuestStateEnum.Finished;
						GameObject gameObject = AddCharacter(dressUpHelper, defaultCharacterManager, quest, questVisualModel, item2, characterCache, questsObjectsTranform, spawnedQuestSceneObject, resManager, characterFactory, popupManager, outside, isFinished);
						questVisualModel.spawnedCharactersToView[item2] = gameObject;
						dictionary[item2] = spawnedQuestSceneObject;
						if (item2.character.isPlayer)
						{
							// When the player is spawned, the camera follows: it tweens for an
							// Active quest and jumps for a Finished one.
							if (quest.State == QuestStateEnum.Active)
							{
								this.Resolve<ICameraManager>().TweenCameraTo(gameObject.transform.position.x);
							}
							else if (quest.State == QuestStateEnum.Finished)
							{
								this.Resolve<ICameraManager>().MoveCameraTo(gameObject.transform.position.x);
							}
						}
						else if ((fadeOtherCharacters || flag2) && gameObject != null)
						{
							dialogVisualUtility.FadeCharacter(gameObject, false, 0f, tween);
						}
					}
				}
			}
			// A dialog button is created only for quests that have conversations.
			if (quest.config.GetConversations().Length > 0 && questVisualModel.dialogButton == null)
			{
				Tuple<IDialogButtonView, GameObject> tuple = CreateDialogButtonForCharacter(quest, resManager, isPokerScene, questsObjectsTranform, characters, currentQuestSceneObjects, dictionary, questVisualModel.spawnedCharactersToView);
				questVisualModel.dialogButton = tuple.v1;
				questVisualModel.dialogButtonAnchorCharacter = tuple.v2;
			}
			if (quest.config.type == QuestTypeEnum.Repeatable && quest.vo.characterAttachedId != null)
			{
				// The repeatable quest's character is spawned by a coroutine after this method
				// returns, so it appears in spawnedCharactersToView later.
				CoroutineExecutor.StartCoroutine(AddRepeatableQuestCharacter(dressUpHelper, defaultCharacterManager, quest, questVisualModel, currentQuestSceneObjects, spawnedSceneQuestObjects, characters, questsObjectsTranform, characterCache, resManager, characterFactory, popupManager, outside));
			}
			SetTaskPins(questVisualModel, quest);
			return questVisualModel;
		}

		private bool NumberOfSceneObjectsAfterTransitionIsLess(QuestConfig quest, QuestCharacter questCharacter)
		{
			if (!quest.canFailAndComplete && quest.IsQuestEvent() && quest.goalType == QuestGoalType.None && quest.type != QuestTypeEnum.Tappable)
			{
				QuestSceneObjects questSceneObjects = quest.questSceneObjects.Find((QuestSceneObjects x) => x.state == QuestStateEnum.Accepted);
				if (questSceneObjects != null)
				{
					List<QuestCharacter> list = questSceneObjects.questCharacters.FindAll((QuestCharacter x) => x.LocationTransition != null);
					List<QuestCharacter> list2 = questSceneObjects.questCharacters.FindAll((QuestCharacter x) => x.LocationTransition == null);
					if (list.Count > 0 && list.Count < list2.Count)
					{
						bool flag = false;
						bool flag2 = false;
						foreach (QuestCharacter item in list2)
						{
							if (item.character.id == questCharacter.character.id)
							{
								flag = true;
								break;
							}
						}
						foreach (QuestCharacter item2 in list)
						{
							if (item2.character.id == questCharacter.character.id)
							{
								flag2 = true;
								break;
							}
						}
						if (list2.Contains(questCharacter) && !list.Contains(questCharacter) && flag && !flag2)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		public void SetTaskPins(QuestVisualModel questVisualModel, QuestModel quest)
		{
			for (int i = 0; i < questVisualModel.taskPins.Count; i++)
			{
				ITaskPinView taskPinView = questVisualModel.taskPins[i];
				// Pins wrap over the task count. For example, 5 pins with 3 tasks get task ids
				// 0,1,2,0,1.
				taskPinView.SetData(quest, i % quest.vo.tasksProgress.Length, TaskPinButtonOnClickHandler);
			}
		}

		private void TaskPinButtonOnClickHandler(TaskPinButtonParameters pars)
		{
			// Clicks on a completed quest event are ignored.
			if (!pars.quest.IsQuestEventCompelte)
			{
				ExecuteQuestTaskCommand command = new ExecuteQuestTaskCommand(pars.quest, pars.taskId, pars.spawnPosition, pars.taskPinType, pars.discoveryItem);
				this.Resolve<ICommandExecutor>().Execute(command);
			}
		}

		private Tuple<IDialogButtonView, GameObject> CreateDialogButtonForCharacter(QuestModel quest, IResourceManager resManager, bool isPokerScene, Transform questsObjectsTranform, ICharacterCollectionConfig characters, QuestSceneObjects[] currentQuestSceneObjects, IDictionary<QuestCharacter, SpawnedQuestSceneObjects> spawnedCharacters, IDictionary<QuestCharacter, GameObject> spawnedCharactersToView)
		{
			QuestCharacter startDialogCharacter = GetStartDialogCharacter(quest, spawnedCharacters.Keys, characters);
			// The placeholder for the dialog button is searched only in the first current scene
			// object.
			QuestSceneObjects questSceneObjects = currentQuestSceneObjects.First();
			QuestCharacter questCharacter = null;
			if (questSceneObjects != null && questSceneObjects.questCharacters != null)
			{
				questCharacter = questSceneObjects.questCharacters.Find(delegate(QuestCharacter z)
				{
					if (z != null && z.character != null)
					{
						return z.character.id == DIALOG_BUTTON_PLACEHOLDER && z.LocationTransition == null;
					}
					this.logger.LogWarning("TryToCreateDialogButton", "Null Character in quest: " + quest.config.name);
					return false;
				});
			}
			IDialogButtonView dialogButtonView = CreateDialogButton(spawnedCharacters[startDialogCharacter], quest, startDialogCharacter, isPokerScene, resManager, questsObjectsTranform, questCharacter);
			GameObject gameObject = spawnedCharactersToView[startDialogCharacter];
			// A placeholder fixes the button at its configured x/y. Otherwise the button follows
			// the start character. A z of -1700 keeps it in front.
			Vector3 position = (questCharacter != null) ? new Vector3(questCharacter.characterPosX, questCharacter.characterPosY, -1700f) : GetDialogPosition(startDialogCharacter, gameObject, isPokerScene);
			dialogButtonView.SetPosition(position);
			return new Tuple<IDialogButtonView, GameObject>(dialogButtonView, spawnedCharactersToView[startDialogCharacter]);
		}

		public GameObject AddCharacter(IDressUpHelper dressUpHelper, DefaultCharacterManager defaultCharacterManager, QuestModel quest, QuestVisualModel questView, QuestCharacter questCharacter, QuestCharactersCache characterCache, Transform questsObjectsTranform, SpawnedQuestSceneObjects sqo, IResourceManager resManager, ICharacterFactory characterFactory, PopUpManager popupManager, bool outside, bool forceUpdatePosition = false)
		{
			GameObject result = CreateCharacter(dressUpHelper, defaultCharacterManager, questCharacter, quest, sqo, characterFactory, resManager, characterCache, popupManager, questsObjectsTranform, outside, forceUpdatePosition);
			questView.charactersUsedInQuest.Add(questCharacter.character);
			return result;
		}

		public IEnumerator AddRepeatableQuestCharacter(IDressUpHelper dressUpHelper, DefaultCharacterManager defaultCharacterManager, QuestModel quest, QuestVisualModel questView, QuestSceneObjects[] currentQuestSceneObjects, Dictionary<QuestSceneObjects, SpawnedQuestSceneObjects> spawnedSceneQuestObjects, ICharacterCollectionConfig characters, Transform questsObjectsTranform, QuestCharactersCache characterCache, IResourceManager resManager, ICharacterFactory characterFactory, PopUpManager popupManager, bool outside)
		{
			QuestSceneObjects sceneObjects = currentQuestSceneObjects.Find((QuestSceneObjects x) => x.questCharacters.Contains((QuestCharacter z) => z.character.id == REPEATABLE_QUEST_CHARACTER_PLACEHOLDER));
			if (sceneObjects != null)
			{
				QuestCharacter placeholder = sceneObjects.questCharacters.Find((QuestCharacter x) => x.character.id == REPEATABLE_QUEST_CHARACTER_PLACEHOLDER);
				SpawnedQuestSceneObjects sqo = spawnedSceneQuestObjects[sceneObjects];
				// The placeholder is cloned so that the chosen character replaces it without
				// changing the config. The view is stored under the placeholder key.
				QuestCharacter repeatableQuestCharacter = placeholder.Clone();
				CharacterConfig selectedCharacter = characters.GetCharacterConfig(quest.vo.characterAttachedId);
				repeatableQuestCharacter.character = selectedCharacter;
				CharacterConfig[] requiredCharacters = new CharacterConfig[1]
				{
					repeatableQuestCharacter.character
				};
				CoroutineExecutor.CoroutineItem loadCharacters = CoroutineExecutor.StartCoroutine(resManager.LoadRequiredCharacterBundles(requiredCharacters));
				// The character's bundles must finish loading before the character is built.
				yield return loadCharacters.coroutine;
				questView.spawnedCharactersToView[placeholder] = AddCharacter(dressUpHelper, defaultCharacterManager, quest, questView, repeatableQuestCharacter, characterCache, questsObjectsTranform, sqo, resManager, characterFactory, popupManager, outside);
			}
		}

		public IEnumerator AddCoupQuestCharacter(IDressUpHelper dressUpHelper, DefaultCharacterManager defaultCharacterManager, QuestModel quest, QuestVisualModel questView, QuestSceneObjects[] currentQuestSceneObjects, Dictionary<QuestSceneObjects, SpawnedQuestSceneObjects> spawnedSceneQuestObjects, ICharacterCollectionConfig characters, Transform questsObjectsTranform, QuestCharactersCache characterCache, IResourceManager resManager, ICharacterFactory characterFactory, PopUpManager popupManager, bool outside)
		{
			QuestSceneObjects sceneObjects = currentQuestSceneObjects.Find((QuestSceneObjects x) => x.questCharacters.Contains((QuestCharacter z) => z.character.isFriend));
			if (sceneObjects != null)
			{
				List<QuestCharacter> questFriendCharacters = sceneObjects.questCharacters.FindAll((QuestCharacter x) => x.character.isFriend);
				SpawnedQuestSceneObjects sqo = spawnedSceneQuestObjects[sceneObjects];
				int numberOfFriends = quest.vo.friendCharacterIds.Length;
				for (int i = 0; i < questFriendCharacters.Count; i++)
				{
					// Friend slots beyond the number of friend ids stay empty.
					if (i >= numberOfFriends)
					{
						continue;
					}
					QuestCharacter friendCharacter = questFriendCharacters[i];
					CharacterConfig[] requiredCharacters = new CharacterConfig[1]
					{
						friendCharacter.character
					};
					CoroutineExecutor.CoroutineItem loadCharacters = CoroutineExecutor.StartCoroutine(resManager.LoadRequiredCharacterBundles(requiredCharacters));
					yield return loadCharacters.coroutine;
					questView.spawnedCharactersToView[friendCharacter] = AddCharacter(dressUpHelper, defaultCharacterManager, quest, questView, friendCharacter, characterCache, questsObjectsTranform, sqo, resManager, characterFactory, popupManager, outside);
				}
			}
		}

		public ITaskPinView AddTaskPin(QuestTaskPin questTaskPin, Transform parent, IWidgetManager widgetManager, ILocalizationManager localization, int taskClickAmount)
		{
			GameObject gameObject = new GameObject("TaskPinView");
			gameObject.transform.SetParent(parent);
			// The pin's y is clamped between the y and z components of MaxPinYPosition.
			float y = Mathf.Clamp(questTaskPin.pinPosY, QuestSceneObjects.MaxPinYPosition.y, QuestSceneObjects.MaxPinYPosition.z);
			gameObject.transform.localPosition = new Vector3(questTaskPin.pinPosX, y, gameObject.transform.localPosition.z);
			ITaskPinView taskPinView = (ITaskPinView)widgetManager.Add(typeof(ITaskPinView), gameObject.transform);
			taskPinView.SetData(localization.Get(questTaskPin.taskName), taskClickAmount, questTaskPin.direction, questTaskPin.discoveryItem, questTaskPin.type);
			Vector3 position = taskPinView.transform.position;
			// A z of -1700 puts pins in front of the scene.
			position.z = -1700f;
			taskPinView.transform.position = position;
			return taskPinView;
		}

		public ITaskBonusPinView AddTaskBonusPin(Transform parent, Vector3 position, IWidgetManager widgetManager, QuestModel quest, int taskId, int progress)
		{
			ITaskBonusPinView taskBonusPinView = (ITaskBonusPinView)widgetManager.Add(typeof(ITaskBonusPinView), parent.transform);
			taskBonusPinView.SetData(quest, taskId, progress);
			Vector3 position2 = position;
			position2.z = -1700f;
			taskBonusPinView.transform.position = position2;
			return taskBonusPinView;
		}

		public IDialogButtonView CreateDialogButton(SpawnedQuestSceneObjects sqo, QuestModel quest, QuestCharacter questCharacter, bool isPokerScene, IResourceManager resManager, Transform parent, QuestCharacter dialogButtonPlaceholder = null)
		{
			IDialogButtonView dialogButtonView;
			if (quest.config.type == QuestTypeEnum.Repeatable)
			{
				dialogButtonView = resManager.LoadAndInstantiate<IDialogRepeatableButtonView>(parent);
				// Inject runs again after the name and flags are set, and before Init.
				dialogButtonView.Inject();
			}
			else
			{
				dialogButtonView = resManager.LoadAndInstantiate<IDialogButtonView>(parent);
				dialogButtonView.Inject();
			}
			dialogButtonView.name = "DialogButton_" + quest.config.name;
			dialogButtonView.StartDialog = questCharacter.startDialog;
			dialogButtonView.useOriginalPosition = (dialogButtonPlaceholder != null);
			dialogButtonView.Inject();
			dialogButtonView.Init();
			sqo.dialogButtons.Add(dialogButtonView);
			dialogButtonView.SetData(questCharacter.character, questCharacter.Direction == DirectionEnum.Right, quest);
			// The button starts hidden.
			dialogButtonView.gameObject.SetActive(false);
			return dialogButtonView;
		}

		public Vector3 GetDialogPosition(QuestCharacter questCharacter, GameObject characterGameObject, bool isPokerScene)
		{
			bool isObject = questCharacter.character.isObject;
			Vector3 characterScale = new Vector3(questCharacter.characterPosX, questCharacter.characterPosY, 0f);
			return dialogVisualUtility.GetDialogPosition(characterGameObject.transform, isPokerScene, isObject, questCharacter.Direction, characterScale);
		}

		public GameObject CreateCharacter(IDressUpHelper dressUpHelper, DefaultCharacterManager defaultCharacterManager, QuestCharacter questCharacter, QuestModel quest, SpawnedQuestSceneObjects sqo, ICharacterFactory characterFactory, IResourceManager resManager, QuestCharactersCache characterCache, PopUpManager popUpManager, Transform parent, bool outside, bool forceUpdatePosition = false)
		{
			bool flag = false;
			GameObject gameObject = null;
			CharacterConfig character = questCharacter.character;
			// A cached view is reused and not rebuilt. Its position is updated only when
			// forceUpdatePosition is set.
			if (!characterCache.TryToGetCharacter(character, quest, out gameObject))
			{
				if (character.isObject)
				{
					gameObject = CreateSceneObjectView(resManager, questCharacter, quest, parent);
					if (gameObject != null)
					{
						ModifyRenderingOrderOfSceneObject(gameObject, questCharacter);
					}
				}
				else if (!character.isPlayer)
				{
					gameObject = CreateCharacterView(dressUpHelper, characterFactory, questCharacter.character, questCharacter, quest);
				}
				else
				{
					gameObject = defaultCharacterManager.DefaultCharacterView.gameObject;
				}
				if (gameObject != null)
				{
					SceneCharacter sceneCharacter = gameObject.AddComponent<SceneCharacter>();
					sceneCharacter.InjectMono();
					sceneCharacter.Init();
					flag = true;
					if (questCharacter.character.isObject)
					{
						sceneCharacter.IsObject = true;
					}
					characterCache.AddCharacter(questCharacter.character, quest, gameObject);
				}
			}
			if (flag || forceUpdatePosition)
			{
				// Outdoors, the player is moved for an inactive quest only while the activate
				// popup is showing, or when forced.
				if (character.isPlayer && quest.State != QuestStateEnum.Active && quest.State != QuestStateEnum.Finished)
				{
					if (forceUpdatePosition)
					{
						SetCharacterPosition(gameObject, parent, questCharacter);
					}
					else if (!outside)
					{
						SetCharacterPosition(gameObject, parent, questCharacter);
					}
					else
					{
						bool flag2 = popUpManager.IsPopupActive<IQuestActivatePopup>();
						if (flag2)
						{
							SetCharacterPosition(gameObject, parent, questCharacter);
						}
					}
				}
				else
				{
					SetCharacterPosition(gameObject, parent, questCharacter);
				}
			}
			return gameObject;
		}

		private void ModifyRenderingOrderOfSceneObject(GameObject sceneObject, QuestCharacter questCharacter)
		{
			if (questCharacter.character.renderOnTop)
			{
				Canvas component = sceneObject.GetComponent<Canvas>();
				if (component != null)
				{
					component.overrideSorting = true;
				}
			}
		}

		private GameObject CreateSceneObjectView(IResourceManager resManager, QuestCharacter questCharacter, QuestModel quest, Transform parent)
		{
			GameObject gameObject = null;
			string empty = string.Empty;
			CharacterConfig character = questCharacter.character;
			// An objectQuestState of zero means the object looks the same in every state. In any
			// state other than the configured one, the second prefab is used, and if it is absent,
			// nothing is created.
			if (character.objectQuestState != 0 && quest.State != character.objectQuestState)
			{
				if (!string.IsNullOrEmpty(character.characterSecondPrefabName))
				{
					empty = character.characterSecondPrefabName;
				}
			}
			else
			{
				empty = questCharacter.character.characterPrefabName;
			}
			if (!string.IsNullOrEmpty(empty))
			{
				GameObject original = resManager.Load<GameObject>(empty);
				gameObject = UnityEngine.Object.Instantiate(original, parent);
			}
			return gameObject;
		}

		public GameObject CreateCharacterView(IDressUpHelper dressUpHelper, ICharacterFactory characterFactory, CharacterConfig characterConfig, QuestCharacter questCharacter, QuestModel quest)
		{
			IList<ClothesConfig> list = null;
			IList<ColorConfig> list2 = null;
			if (!characterConfig.isFriend)
			{
				if (questCharacter != null)
				{
					list = questCharacter.characterClothes;
					list2 = questCharacter.characterColors;
				}
			}
			else
			{
				// A friend's look comes from the social profile bound to the quest's friend slot.
				int characterIndex = GetCharacterIndex(characterConfig);
				if (quest != null)
				{
					SocialSystemProfile friendProfile = GetFriendProfile(quest, characterIndex);
					if (friendProfile != null)
					{
						FriendsItems characterItems = friendProfile.CharacterItems;
						if (characterItems.wornItems != null)
						{
							list = clothesLibrary.GetConfigs(characterItems.wornItems).ToList();
						}
						if (characterItems.wornColors != null)
						{
							list2 = colorsLibrary.GetConfigs(characterItems.wornColors).ToList();
						}
					}
				}
			}
			// Empty or missing clothes and colors fall back to the character's defaults.
			IList<ClothesConfig> characterClothes = (list == null || list.Count == 0) ? characterConfig.DefaultClothes : list;
			IList<ColorConfig> characterColors = (list2 == null || list2.Count == 0) ? characterConfig.DefaultColors : list2;
			return dialogVisualUtility.CreateCharacterView(dressUpHelper, characterFactory, characterConfig, characterClothes, characterColors);
		}

		public void SetCharacterPosition(GameObject characterGameObject, Transform parent, QuestCharacter questCharacter)
		{
			MZTransform mZTransform = new MZTransform();
			mZTransform.position = new Vector3(questCharacter.characterPosX, questCharacter.characterPosY, questCharacter.characterPosZ);
			mZTransform.rotation = Quaternion.Euler(0f, questCharacter.GetRotation(false), 0f);
			mZTransform.scale = questCharacter.GetScale();
			dialogVisualUtility.SetCharacterTransform(characterGameObject, parent, questCharacter.character, mZTransform, questCharacter.invisible);
		}

		public IEnumerator UpdateCharacterPositions(QuestModel quest, QuestCharactersCache characterCache, Transform parent, string curSceneName, bool autoStart)
		{
			foreach (QuestSceneObjects questSceneObject in quest.config.questSceneObjects)
			{
				// Only scene objects for the quest's current state in the current scene are
				// repositioned.
				if (quest.State != questSceneObject.state || !(questSceneObject.location != null) || !(curSceneName == questSceneObject.location.SceneName))
				{
					continue;
				}
				foreach (QuestCharacter questCharacter in questSceneObject.questCharacters)
				{
					// Characters moved by a location transition are left where they are.
					if (questCharacter.LocationTransition == null || questCharacter.LocationTransition.location == null)
					{
						GameObject characterGameObject = null;
						if (questCharacter != null && questCharacter.character != null && characterCache.TryToGetCharacter(questCharacter.character, quest, out characterGameObject))
						{
							// Characters are moved one after another, each waiting for the
							// previous one.
							yield return CoroutineExecutor.StartCoroutine(MoveCharacter(characterGameObject, questCharacter, parent, autoStart)).coroutine;
						}
					}
				}
			}
		}

		private IEnumerator MoveCharacter(GameObject characterGameObject, QuestCharacter questCharacter, Transform parent, bool autoStart)
		{
			CharacterView characterView = characterGameObject.GetComponent<CharacterView>();
			// Views without a CharacterView component, such as objects, are placed at once without
			// fading.
			if (characterView == null)
			{
				SetCharacterPosition(characterGameObject, parent, questCharacter);
				yield break;
			}
			float time = 1f;
			if (!autoStart)
			{
				if (characterView.Alpha < 1f)
				{
					dialogVisualUtility.FadeCharacterView(0f, 1f, time, characterView, tween);
				}
				SetCharacterPosition(characterGameObject, parent, questCharacter);
			}
			else
			{
				float distance = Mathf.Abs(characterGameObject.transform.position.x - questCharacter.characterPosX);
				characterView.Active = true;
				// During auto start, a move of more than 30 units fades out, moves and fades back
				// in, taking 1s per fade. For example, moving from x=100 to 140 is a distance of
				// 40, so it fades. Smaller moves snap.
				if (distance > 30f)
				{
					dialogVisualUtility.FadeCharacterView(1f, 0f, time, characterView, tween);
					yield return new WaitForSeconds(time);
					SetCharacterPosition(characterGameObject, parent, questCharacter);
					dialogVisualUtility.FadeCharacterView(0f, 1f, time, characterView, tween);
				}
				else
				{
					if (characterView.Alpha < 1f)
					{
						dialogVisualUtility.FadeCharacterView(0f, 1f, time, characterView, tween);
					}
					SetCharacterPosition(characterGameObject, parent, questCharacter);
				}
			}
		}

		public void FadeCharacter(GameObject characterGameObject, bool value, float time)
		{
			dialogVisualUtility.FadeCharacter(characterGameObject, value, time, tween);
		}

		private int GetCharacterIndex(CharacterConfig characterConfig)
		{
			// The last character of the config name is a 1-based friend number. A name ending in
			// "2" gives index 1.
			string text = characterConfig.name;
			int num = text.Length;
			string s = text[num - 1].ToString();
			return int.Parse(s) - 1;
		}

		private SocialSystemProfile GetFriendProfile(QuestModel questModel, int index)
		{
			string[] friendCharacterIds = questModel.vo.friendCharacterIds;
			return socialSystemModel.GetProfile(friendCharacterIds[index]);
		}

		private bool CharactersPresentInSceneAfterTransition(QuestModel quest, IList<QuestCharacter> questCharacters, string curSceneName)
		{
			bool result = questCharacters.Contains((QuestCharacter x) => x.LocationTransition != null && x.LocationTransition.location.SceneName == curSceneName);
			return result;
		}

		public IList<QuestModel> FindQuestsWithSceneObjects(IEnumerable<QuestModel> quests, string curSceneName)
		{
			List<QuestModel> list = new List<QuestModel>();
			foreach (QuestModel quest in quests)
			{
				foreach (QuestSceneObjects questSceneObject in quest.config.questSceneObjects)
				{
					bool flag = false;
					if (questSceneObject.location != null)
					{
						LocationConfig questStateLocation = quest.GetQuestStateLocation(quest.State);
						if (questStateLocation != null)
						{
							flag = (questStateLocation.SceneName == curSceneName);
						}
					}
					// Each scene object that matches adds the quest again, so a quest can appear
					// more than once in the list.
					bool flag2 = questSceneObject.state == quest.State;
					if (quest.State == QuestStateEnum.Finished && questSceneObject.state == QuestStateEnum.Accepted)
					{
						// A Finished quest without an end-event conversation still counts as in
						// the scene.
						if (!flag && quest.GetEndEventConversation() == null)
						{
							flag = true;
						}
						flag2 = true;
					}
					if (quest.State == QuestStateEnum.Active && questSceneObject.state == QuestStateEnum.Accepted && CharactersPresentInSceneAfterTransition(quest, questSceneObject.questCharacters, curSceneName))
					{
						flag = true;
						flag2 = true;
					}
					bool flag3 = (quest.State == QuestStateEnum.Active || quest.config.type == QuestTypeEnum.Repeatable) && questSceneObject.state == QuestStateEnum.Accepted;
					if (flag && (flag2 || flag3))
					{
						list.Add(quest);
					}
				}
			}
			return list;
		}

		public IList<QuestModel> GetQuestWithHighestPriority(IQuestsModel questsModel, IQuestUtilities questUtils, ITimeProvider timeProvider, string curSceneName)
		{
			IEnumerable<QuestModel> allActiveQuests = GetAllActiveQuests(questsModel, questUtils, timeProvider);
			IEnumerable<QuestModel> enumerable = FindQuestsInCorrectStateAndNotTunedDown(allActiveQuests, timeProvider);
			List<QuestModel> list = new List<QuestModel>();
			IList<QuestModel> list2 = FindQuestsWithSceneObjects(enumerable, curSceneName);
			// With several candidates, a Finished quest wins. Next comes a tutorial quest that has
			// never been completed. If exactly one quest is in an eligible state, it is taken.
			// Otherwise all candidates are returned.
			if (list2.Count > 1)
			{
				List<QuestModel> list3 = list2.FindAll((QuestModel x) => x.State == QuestStateEnum.Finished).ToList();
				if (list3.Count > 0)
				{
					list.Add(list3.First());
				}
				else
				{
					IList<QuestModel> list4 = list2.FindAll((QuestModel x) => x.State == QuestStateEnum.Available || x.State == QuestStateEnum.Active || x.State == QuestStateEnum.Accepted || x.config.type == QuestTypeEnum.Repeatable);
					QuestModel questModel = list4.Find((QuestModel x) => x.config.isTutorial && x.vo.timesQuestCompleted == 0);
					if (questModel == null)
					{
						if (list4.Count() == 1)
						{
							list.Add(list4.First());
						}
						else
						{
							foreach (QuestModel item in list2)
							{
								list.Add(item);
							}
						}
					}
					else
					{
						list.Add(questModel);
					}
				}
			}
			else if (list2.Count() == 1)
			{
				list.Add(list2.First());
			}
			return list;
		}

		public void ShowQuestActiveWindow(QuestModel quest, GlobalViewModel viewModel, PopUpManager popUpManager, IResourceUtils resUtils, ICommandExecutor commandExecutor, IGameController gameController, ConversationManager conversationManager, System.Action callback)
		{
			if (!quest.config.notShowStartEventDialog)
			{
				CoroutineExecutor.StartCoroutine(ShowQuestActiveWindowCoroutine(quest, viewModel, popUpManager, resUtils, commandExecutor, gameController, conversationManager, callback));
			}
			else
			{
				CoroutineExecutor.StartCoroutine(ActivateQuest(quest, false, null, resUtils.GetAndResetPendingTransactions(), popUpManager, viewModel, commandExecutor));
			}
		}

		private IEnumerator ShowQuestActiveWindowCoroutine(QuestModel quest, GlobalViewModel viewModel, PopUpManager popUpManager, IResourceUtils resUtils, ICommandExecutor commandExecutor, IGameController gameController, ConversationManager conversationManager, System.Action callback)
		{
			while (popUpManager.IsAnyPopupActive)
			{
				// The window waits, polling every 0.5s, until no other popup is open.
				yield return new WaitForSeconds(0.5f);
			}
			viewModel.ActivateQuestWindowActive = true;
			IQuestActivatePopup questActivateView = popUpManager.Show<IQuestActivatePopup>();
			questActivateView.myQuest = quest;
			yield return new UntilUIWindowActive(questActivateView);
			if (questActivateView.startQuestEvent)
			{
				IEnumerator activateQuest = ActivateQuest(quest, questActivateView.attachableCharacters, questActivateView.questConditionGameResource, resUtils.GetAndResetPendingTransactions(), popUpManager, viewModel, commandExecutor);
				yield return CoroutineExecutor.StartCoroutine(activateQuest).coroutine;
				// If activation did not reach Active, the event is treated as declined.
				if (quest.State != QuestStateEnum.Active)
				{
					DiscardQuestEvent(quest, viewModel, gameController, conversationManager, commandExecutor, callback);
				}
				else
				{
					viewModel.quests.ActiveQuest = quest;
					callback.Dispatch();
				}
			}
			else
			{
				DiscardQuestEvent(quest, viewModel, gameController, conversationManager, commandExecutor, callback);
			}
			viewModel.ActivateQuestWindowActive = false;
		}

		public void DiscardQuestEvent(QuestModel quest, GlobalViewModel viewModel, IGameController gameController, ConversationManager conversationManager, ICommandExecutor commandExecutor, System.Action callback)
		{
			// Marking the quest here stops it from auto starting again straight away.
			viewModel.quests.QuestAutoStartDisabled = quest;
			bool flag = false;
			Conversation arrivalConversation = quest.GetArrivalConversation();
			if (arrivalConversation != null)
			{
				// An arrival conversation with a transition needs cleanup. In its own scene the
				// views fade out. Elsewhere, that scene is loaded, through the street door when it
				// is outdoors.
				flag = ConversationHasTransition(arrivalConversation);
				if (flag)
				{
					LocationConfig currentSceneConfig = viewModel.CurrentSceneConfig;
					LocationConfig questStateLocation = quest.GetQuestStateLocation(quest.State);
					if (currentSceneConfig == questStateLocation)
					{
						CoroutineExecutor.StartCoroutine(CleanUpQuestViews(quest, viewModel, callback));
					}
					else
					{
						LocationConfig door = GetDoorAtAccepted(quest.config, questStateLocation);
						RequestLoadScene(questStateLocation.SceneName, commandExecutor, gameController, null, door);
					}
				}
			}
			bool flag2 = ShowDialogResources(quest);
			conversationManager.GivePendingTransactions(flag2);
			// With a transition, the callback is left to CleanUpQuestViews. On the scene-load path
			// it is not dispatched here.
			if (!flag)
			{
				callback.Dispatch();
			}
		}

		public void HandleQuestFailed(QuestModel quest, GlobalViewModel viewModel, ICommandExecutor commandExecutor, IGameController gameController)
		{
			viewModel.quests.QuestAutoStartDisabled = quest;
			viewModel.quests.cachedCharacters.HideAllCharactersExceptPlayerAndObjects();
			Conversation arrivalConversation = quest.GetArrivalConversation();
			if (arrivalConversation != null)
			{
				bool flag = ConversationHasTransition(arrivalConversation);
				if (flag)
				{
					LocationConfig currentSceneConfig = viewModel.CurrentSceneConfig;
					LocationConfig questStateLocation = quest.GetQuestStateLocation(quest.State);
					if (currentSceneConfig != questStateLocation)
					{
						LocationConfig door = GetDoorAtAccepted(quest.config, questStateLocation);
						RequestLoadScene(questStateLocation.SceneName, commandExecutor, gameController, null, door);
					}
				}
			}
		}

		private IEnumerator CleanUpQuestViews(QuestModel quest, GlobalViewModel viewModel, System.Action callback)
		{
			CharacterConfig[] allCharacters = GetAllQuestCharacters(quest, QuestStateEnum.Accepted);
			CharacterConfig[] array = allCharacters;
			foreach (CharacterConfig character in array)
			{
				viewModel.quests.cachedCharacters.FadeCharacter(character, character.isPlayer, 1f);
			}
			// The wait matches the 1s fade before the views are removed.
			yield return new WaitForSeconds(1f);
			viewModel.quests.questsView.Remove(quest);
			callback.Dispatch();
		}

		public void SetCameraPosition(GlobalViewModel viewModel, DefaultCharacterManager defaultCharacterManager, SceneSwitchParams e)
		{
			// The camera start position is used only after an event was declined or failed.
			if (viewModel.quests.QuestAutoStartDisabled != null && e.cameraX.HasValue)
			{
				this.Resolve<ICameraManager>().UpdateCameraStartViewPosition(e.cameraX.Value);
			}
		}

		public void RequestLoadScene(string sceneName, ICommandExecutor commandExecutor, IGameController gameController, float? cameraX = null, LocationConfig door = null)
		{
			SceneSwitchParams sceneSwitchParams = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
			sceneSwitchParams.sceneName = sceneName;
			sceneSwitchParams.cameraX = cameraX;
			sceneSwitchParams.reload = false;
			sceneSwitchParams.door = door;
			SceneSwitchParams e = sceneSwitchParams;
			// The target scene is recorded as the last scene before it opens.
			commandExecutor.Execute(new QuestSetLastSceneCommand(e.sceneName));
			CoroutineExecutor.StartCoroutine(gameController.OpenScene(e));
		}

		private IEnumerator ActivateQuest(QuestModel quest, bool attachableCharacters, QuestConditionGameResource activateQuestConditionPrice, IList<GameResource> resources, PopUpManager popUpManager, GlobalViewModel viewModel, ICommandExecutor commandExecutor)
		{
			if (!attachableCharacters)
			{
				commandExecutor.Execute(new QuestViewedCommand(quest));
				// Without character selection, the quest is marked viewed, and it activates only
				// if it is still Accepted.
				if (quest.State == QuestStateEnum.Accepted)
				{
					quest.Activate(activateQuestConditionPrice, resources);
				}
			}
			else
			{
				IQuestCharacterSelectionPopup selection = popUpManager.Show<IQuestCharacterSelectionPopup>();
				selection.Init(quest, quest.config.attachableCharacters, activateQuestConditionPrice, resources);
				viewModel.DispatchOnUpdateTutorial();
				// With selection, the popup does the activation, and this coroutine waits until
				// the popup closes.
				yield return new UntilUIWindowActive(selection);
			}
		}
	}
}
