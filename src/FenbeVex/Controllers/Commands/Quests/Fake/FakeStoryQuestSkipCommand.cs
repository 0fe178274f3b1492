/*
 * Fast-forwards quest progress as if the player had played up to a chosen quest. `Execute` starts
 * the `ExecuteWithProgress` coroutine, which builds an ordered quest list. On each frame it marks
 * one quest `Collected`, or gives it the romance or grind state when advanced mode picks it. When
 * it reaches the target quest it gives it the requested state, optionally opens that quest's scene
 * and stops. Progress goes out through `fakingQuestEvent`, and `endSkippingCallback` is dispatched
 * once when the run ends. The episode helpers find non-story quests whose quest conditions are
 * met, by repeated passes that treat each unlocked quest as collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RelationshipSystem;
using UnityEngine;
using Hollywood.Models;
using FenbeVex.QuateVel.View;

namespace FenbeVex.Controllers.Commands.Quests.Fake
{
	using FenbeVex.Utilities;
	public class FakeStoryQuestSkipCommand : Command
	{
		#region Inject
		[Inject]
		private GlobalModel globalModel;

		[Inject]
		private IGameController gameController;

		[Inject]
		private FakeQuestsViewHelper helper;
		#endregion

		#region Locals
		/// <summary>
		///     Model of the quest to apply to.
		/// </summary>
		private QuestConfig quest;

		/// <summary>
		///     The quest state to set to the active quest.
		/// </summary>
		private QuestStateEnum state = QuestStateEnum.None;

		/// <summary>
		/// In advanced mode this romance quest gets `romanceState`; `None` leaves it untouched.
		/// </summary>
		private QuestConfig romanceQuest;
		private QuestStateEnum romanceState = QuestStateEnum.None;

		/// <summary>
		/// In advanced mode this grind quest gets `grindState`; `None` leaves it untouched.
		/// </summary>
		private QuestConfig grindQuest;
		private QuestStateEnum grindState = QuestStateEnum.None;

		private IQuestsModel questsModel;

		private GlobalViewModel viewModel;

		/// <summary>
		/// Taken from the quest collection in the constructor and used only by the episode helpers
		/// as the candidate non-story quests.
		/// </summary>
		private QuestConfig[] newFeatureQuests;
		private QuestConfig[] grindQuests;
		private IQuestCollectionConfig quests;
		private IResourceUtils resUtils;

		private ICommandExecutor commandExecutor;
		private ILogger logger;
		/// <summary>
		/// Receives every processed quest name and, when the target quest is reached, a final
		/// elapsed-time string.
		/// </summary>
		private event Action<string> fakingQuestEvent;
		private event Action endSkippingCallback;

		private bool skipGrindQuests = false;
		private bool isAdvanced = false;
		/// <summary>
		/// When set, it supplies each quest's completion percentage; when null, every quest uses 1.
		/// </summary>
		private SkipFile skipFile = null;
		private bool loadScene = false;
		/// <summary>
		/// Drops every quest before the target from the ordered list, so `quest` must be in that
		/// list or `RemoveRange` gets a negative count and throws.
		/// </summary>
		private bool startSkipAtGivenQuest;

		#endregion

		public FakeStoryQuestSkipCommand(QuestConfig quest, QuestStateEnum state, 
			QuestConfig romanceQuest, QuestStateEnum romanceState,
			QuestConfig grindQuest, QuestStateEnum grindState,
			Action<string> fakingQuestEvent, Action endSkippingCallback,
			IQuestsModel questsModel, GlobalViewModel viewModel, IQuestCollectionConfig quests,
			IResourceUtils resUtils, ICommandExecutor commandExecutor, ILogger logger, bool skipGrindQuests,
			bool isAdvanced, SkipFile skipFile, bool loadScene, bool startSkipAtGivenQuest)
		{
			this.quest = quest;
			this.state = state;

			this.romanceQuest = romanceQuest;
			this.romanceState = romanceState;
			this.grindQuest = grindQuest;
			this.grindState = grindState;

			this.questsModel = questsModel;

			grindQuests = quests.GrindQuests;
			newFeatureQuests = quests.NewFeatureQuests;
			this.quests = quests;

			this.resUtils = resUtils;
			this.commandExecutor = commandExecutor;
			this.viewModel = viewModel;

			this.fakingQuestEvent = fakingQuestEvent;
			this.endSkippingCallback = endSkippingCallback;

			this.logger = logger;

			this.skipGrindQuests = skipGrindQuests;
			this.isAdvanced = isAdvanced;
			this.skipFile = skipFile;
			this.loadScene = loadScene;
			this.startSkipAtGivenQuest = startSkipAtGivenQuest;
		}

		/// <summary>
		/// Reports success as soon as the coroutine is started, so callers learn the outcome only
		/// through the two callbacks.
		/// </summary>
		public override CommandResult Execute()
		{
			CoroutineExecutor.StartCoroutine(ExecuteWithProgress());
			return new CommandResult(true);
		}

		private IEnumerator ExecuteWithProgress()
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
            viewModel.IsIntroPlaying = false;
			var questsObjectsView = GameObject.FindObjectOfType<QuestsObjectsView>();
			if (questsObjectsView != null)
				questsObjectsView.transform.RemoveChildren();

			List<QuestConfig> newQuestCollection = new List<QuestConfig>();
			
			RomanticInterest romanticInterest = globalModel.user.RomanticInterest;
			List<QuestConfig> list = quests.AllQuestsOrdered;

			// `IndexOf` gives the target's position; removing that many entries from the front
			// leaves the target first.
			if (startSkipAtGivenQuest)
			{
				int index = list.IndexOf(quest);
				list.RemoveRange(0, index);
			}
			
			QuestConfig[] allQuests = list.ToArray();
			if (skipGrindQuests)
			{
				allQuests = allQuests.FindAll(x => x.type != QuestTypeEnum.Grind).ToArray();

			}

			// Advanced mode replaces the list built above, so the start and grind filters have no
			// effect on it.
			if (isAdvanced)
				allQuests = CreateAdvancedList(romanceQuest, grindQuest).ToArray();

			newQuestCollection.AddRange(allQuests);
			
			IStoryQuestsModel model = questsModel.StoryQuestModel;

			viewModel.quests.questsView.Clear();

			StringBuilder sb = new StringBuilder();
			viewModel.SkipModeEnabled = true;
			
			int count = 0;
			
			// One quest per frame: `yield return null` spreads the work over frames, and every
			// seventh quest (7, 14, 21…) also unloads assets and collects garbage.
			foreach (QuestConfig questConfig in newQuestCollection)
			{
				Extension.Dispatch(fakingQuestEvent, questConfig.name);
				count++;
				if (count % 7 == 0)
				{
					CleanMemory();
				}

				yield return null;
				sb.AppendLine(questConfig.name);
				
				float completionPercent = 1;
				
				// Quests with zero `eventDuration` always count as fully done; others use a
				// per-name override if present, else the file's default percentage.
				if (skipFile != null)
				{
					if (questConfig.eventDuration == 0)
					{
						completionPercent = 1;
					}
					else
					{
						completionPercent = skipFile.overrideRecords.ContainsKey(questConfig.name)
							? skipFile.overrideRecords[questConfig.name]
							: skipFile.completionPercentage;
					}
				}
				
				// The romance and grind checks come before the target check, so in advanced mode a
				// quest equal to one of them never ends the loop.
				if (isAdvanced && questConfig.Equals(romanceQuest))
				{
					if (romanceState != QuestStateEnum.None)
						helper.SetQuestState(questsModel, commandExecutor, questConfig, romanceState, true, completionPercent);
				}
				else if (isAdvanced && questConfig.Equals(grindQuest))
				{
					if (grindState != QuestStateEnum.None)
						helper.SetQuestState(questsModel, commandExecutor, questConfig, grindState, true, completionPercent);
				}
				else if (!questConfig.Equals(quest))
				{
					// Every quest that is not the target is forced to `Collected` with the `true`
					// flag, and the target quest alone gets `false`.
					helper.SetQuestState(questsModel, commandExecutor, questConfig, QuestStateEnum.Collected, true, completionPercent);
				}
				else
				{
					// Season and episode are set before the state change so the story model points
					// at the target's episode; a `None` state skips both and only ends the skip.
					if (state != QuestStateEnum.None)
					{
						EpisodeConfig episode = quests.GetEpisodeByQuest(quest);
						if (episode != null)
						{
							SeasonConfig season = quests.GetEpisodeSeason(episode);
							model.SetCurrentSeason(season);
							model.SetCurrentEpisode(episode);
						}

						QuestModel questModel =
							helper.SetQuestState(questsModel, commandExecutor, questConfig, state, false, completionPercent);
						if (questModel != null)
							questModel.DispatchEvent();
					}
					
					// The target is the stopping point, so the rest of the list is not processed
					// and the end-of-run steps here are repeated in the fall-through path below.
					viewModel.SkipModeEnabled = false;
					Extension.Dispatch(fakingQuestEvent, $"Time: {TimeFormatter.GetTimeFormat(stopwatch.Elapsed)}");
					stopwatch.Stop();
					
					if (loadScene)
					{
						LoadSkippingQuestScene(questConfig);
					}
					
					logger.LogWarning("QuestSkip command ", sb.ToString());
					viewModel.ActiveConversationView = null;
					CleanMemory();
					Extension.Dispatch(endSkippingCallback);

					yield break;
				}
			}

			// Reached only if the target quest was never found in the list, for example when the
			// start or grind filters removed it.
			logger.LogWarning("QuestSkip command ", sb.ToString());
			viewModel.ActiveConversationView = null;
			viewModel.SkipModeEnabled = false;
			
			CleanMemory();
			Extension.Dispatch(endSkippingCallback);
		}

		/// <summary>
		/// Unloads unused Unity assets and forces a full garbage collection; called periodically
		/// during the loop and once when the run ends.
		/// </summary>
		private void CleanMemory()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		/// <summary>
		/// Gathers the feature quests unlocked by the episodes' story quests and marks each one
		/// `Collected` with the given percentage.
		/// </summary>
		private void CompleteNewFeatureQuestsFromEpisodes(List<EpisodeConfig> episodes, float completionPercent)
		{
			HashSet<QuestConfig> result = new HashSet<QuestConfig>();

			var completedNewFeatureQuestsInEpisodes =
				GetNonStoryQuestsInTheEpisodes(episodes, newFeatureQuests);
			
			foreach (QuestConfig q in completedNewFeatureQuestsInEpisodes)
			{
				result.Add(q);
			}

			List<QuestConfig> completedNewFeatureQuestsInEpisodesList = result.ToList();
			
			foreach (QuestConfig questID in completedNewFeatureQuestsInEpisodesList)
			{
				helper.SetQuestState(questsModel, commandExecutor, questID, QuestStateEnum.Collected, true, completionPercent);
			}
		}
		
		/// <summary>
		/// Same as the feature-quest helper but over the grind quest configs.
		/// </summary>
		private void CompleteGrindQuestsFromEpisodes(List<EpisodeConfig> episodes, float completionPercent)
		{
			HashSet<QuestConfig> result = new HashSet<QuestConfig>();

			var completedGrindQuestsInEpisodes =
				GetNonStoryQuestsInTheEpisodes(episodes, grindQuests);
			
			foreach (QuestConfig q in completedGrindQuestsInEpisodes)
			{
				result.Add(q);
			}

			List<QuestConfig> completedGrindQuestsInEpisodesList = result.ToList();
			foreach (QuestConfig questID in completedGrindQuestsInEpisodesList)
			{
				helper.SetQuestState(questsModel, commandExecutor, questID, QuestStateEnum.Collected, true, completionPercent);
			}
		}
		
		/// <summary>
		/// Runs repeated passes until nothing new unlocks: a quest passes when all its condition
		/// quests are in `collectedQuests`, and it is then appended so later quests can depend on
		/// it. Example: A needs story quest S and B needs A; if B is listed first, pass one adds A,
		/// pass two adds B and pass three adds nothing and stops.
		/// </summary>
		private void UpdateNonStoryQuestsInTheEpisodes(List<QuestConfig> collectedQuests, QuestConfig[] nonStoryQuests, HashSet<QuestConfig> result)
		{
			bool successFound = false;
			foreach (QuestConfig nonStoryQuest in nonStoryQuests)
			{
				bool success = true;

				if (nonStoryQuest.conditions != null)
				{
					foreach (QuestCondition cond in nonStoryQuest.conditions)
					{
						if (cond.questConditions != null)
						{
							foreach (QuestConditionQuest questCond in cond.questConditions)
							{
								if (questCond.questConfig != null)
								{
									success = success && collectedQuests.Contains(questCond.questConfig);
								}
								else
								{
									logger.LogError(GetType().Name, "cond.questConfig is null");
								}
							}
						}
						else
						{
							logger.LogError(GetType().Name, "questConditions is null");
						}

						// The resource goal is checked inside the condition loop, so a quest with
						// an empty condition array skips it.
						if (nonStoryQuest.goalType == QuestGoalType.AcquireResources)
						{
							foreach (GameResourceTransaction goal in nonStoryQuest.goalTransaction)
							{
								success = success && resUtils.GetValue(goal.resource) >= goal.Value;
							}
						}
					}
				}
				else
				{
					// With null conditions only an error is logged; `success` stays true, so such
					// a quest counts as unlocked.
					logger.LogError(GetType().Name, "Quest condition is null");
				}
				
				if (success)
				{
					// `HashSet.Add` returns false for a quest found in an earlier pass, so only
					// new quests keep the recursion going.
					bool added = result.Add(nonStoryQuest);
					successFound = successFound ? true : added;
					
					if (added && success)
						collectedQuests.Add(nonStoryQuest);
				}
			}
			
			if (successFound)
				UpdateNonStoryQuestsInTheEpisodes(collectedQuests, nonStoryQuests, result);
		}

		/// <summary>
		/// Prefers the scene tied to the quest's `Finished` state and falls back to `Accepted`; it
		/// opens nothing when no scene is found or the player is already in it.
		/// </summary>
		private void LoadSkippingQuestScene(QuestConfig questConfig)
		{
			string skippingSceneName = GetSkippingSceneName(questConfig, QuestStateEnum.Finished);
			if (string.IsNullOrEmpty(skippingSceneName))
			{
				skippingSceneName = GetSkippingSceneName(questConfig, QuestStateEnum.Accepted);
			}
			
			if (!string.IsNullOrEmpty(skippingSceneName))
			{
				string currentSceneName = viewModel.CurrentSceneConfig.SceneName;

				if (currentSceneName != skippingSceneName)
				{
					SceneSwitchParams switchParams = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
					switchParams.sceneName = skippingSceneName;
					CoroutineExecutor.StartCoroutine(gameController.OpenScene(switchParams));
				}
			}
		}

		/// <summary>
		/// Returns the romance quests for the user's romantic interest up to and including
		/// `romanceQuest`, then the grind quest, then the story quests up to and including `quest`.
		/// Both quests must be in their filtered lists, or `RemoveRange` gets a negative count and
		/// throws.
		/// </summary>
		private List<QuestConfig> CreateAdvancedList(QuestConfig romanceQuest,
			QuestConfig grindQuest)
		{
			RomanticInterest romanticInterest = globalModel.user.RomanticInterest;
			List<QuestConfig> list = quests.AllQuestsOrdered;
			QuestConfig[] allQuests = list.ToArray();
			List<QuestConfig> romanceQuests =
				Array.FindAll(allQuests, x => x.isGenderSpecific && x.questGender == romanticInterest).ToList();
			
			// Reverse, trim, reverse keeps the prefix ending at the match: [R1,R2,R3,R4] with R2
			// becomes [R4,R3,R2,R1], then [R2,R1] after removing 2, then [R1,R2].
			romanceQuests.Reverse();
			int romanceIndex = romanceQuests.IndexOf(romanceQuest);
			romanceQuests.RemoveRange(0, romanceIndex);
			romanceQuests.Reverse();

			// Story quests here are those not tied to a gender and not of type None, Repeatable or
			// Tappable.
			List<QuestConfig> storyQuests = Array.FindAll(allQuests,
				x => !x.isGenderSpecific
				     && x.type != QuestTypeEnum.None
				     && x.type != QuestTypeEnum.Repeatable
				     && x.type != QuestTypeEnum.Tappable).ToList();
			storyQuests.Reverse();
			int index = storyQuests.IndexOf(quest);
			storyQuests.RemoveRange(0, index);
			storyQuests.Reverse();

			// Found by reference equality; when the grind quest is absent this is null and is
			// left out of the returned list.
			QuestConfig grindQuestConfig = Array.Find(allQuests, x => x == this.grindQuest);

			List<QuestConfig> eventQuests =
				FenbeVex.Utilities.CollectionExtensions.Concat(romanceQuests.Concat(grindQuestConfig), storyQuests);
			if (grindQuestConfig == null)
				eventQuests.Remove(null);
			return eventQuests;
		}

		/// <summary>
		/// Always empty, so the executor never rejects this command before it runs.
		/// </summary>
		public override CommandError[] ExecutionErrors
		{
			get
			{
				return new CommandError[]{};
			}
		}

		#region Utility methods

		/// <summary>
		/// Gets the non-story quests whose quest conditions are met by the story quests of the given episodes.
		/// </summary>
		/// <returns>The non-story quests that are unlocked inside the given episodes.</returns>
		/// <param name="episodes">The episodes whose story quests count as collected.</param>
		/// <param name="nonStoryQuests">The non-story quest configs to check.</param>
		private List<QuestConfig> GetNonStoryQuestsInTheEpisodes(List<EpisodeConfig> episodes, QuestConfig[] nonStoryQuests)
		{
			HashSet<QuestConfig> result = new HashSet<QuestConfig>();
			List<QuestConfig> collectedStoryQuests = new List<QuestConfig>();
			episodes.ForEach(x => collectedStoryQuests.AddRange(x.quests));

			UpdateNonStoryQuestsInTheEpisodes(collectedStoryQuests, nonStoryQuests, result);
			return result.ToList();
		}

		/// <summary>
		/// Takes the first scene object in the given state that yields a name: a character's
		/// location-transition scene wins over the object's own location. It returns an empty
		/// string when nothing matches.
		/// </summary>
		private string GetSkippingSceneName(QuestConfig questConfig, QuestStateEnum state)
		{
			string sceneName = string.Empty;
			
			if (questConfig.GetQuestSceneObjects() != null)
			{
				foreach (var questSceneObject in questConfig.GetQuestSceneObjects())
				{
					if (questSceneObject.state == state)
					{
						if (questSceneObject.questCharacters != null)
						{
							foreach (var questCharacter in questSceneObject.questCharacters)
							{
								if (questCharacter.LocationTransition != null && questCharacter.LocationTransition.location
									    != null)
								{
									return questCharacter.LocationTransition.location.SceneName;
								}
							}
						}

						LocationConfig location = questSceneObject.location;
						if (location != null)
						{
							return location.sceneName;
						}
					}
				}
			}

			return sceneName;
		}
		#endregion
	}

	/// <summary>
	/// Used in `ExecuteWithProgress` to set per-quest completion; `overrideRecords` is keyed by
	/// quest name and must be non-null whenever a quest with nonzero `eventDuration` is processed.
	/// </summary>
	public class SkipFile
	{
		public float completionPercentage;
		public Dictionary<string,float> overrideRecords;

		public SkipFile() { }
	}
}
