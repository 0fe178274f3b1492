/*
 * Supplies display values and actions for the grind-quest details page of one selected character.
 * SetCharacter looks up the grind quest id for that character and resolves its config. If no
 * config matches, it runs the grind-quest update command and looks again, then raises OnUpdate.
 * Most properties read the current Quest config or the player's resource values each time they are
 * read, so SetCharacter must run before any of them. Init subscribes to slide-in visibility
 * changes and quest model events, which only re-raise OnUpdate; Uninit removes both and drops
 * OnUpdate subscribers.
 */
using System;
using System.Linq;
using Assets.Hollywood.Views;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.Game.Events;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using Hollywood.Configs;
using FenbeVex.Core.SocialSystem;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class QuestSidebarGrindQuestDetailsViewModel : Injectable, IModel
	{
		#region Injection
		[Inject]
		private IResourceUtils resourceUtils;
		[Inject]
		private ICommandExecutor commandExecutor;
		[Inject]
		private IRandomGenerator random;
		[Inject]
		private IQuestsModel quests;
		[Inject]
		private IGameResourceModel resModel;
		[Inject]
		private GlobalViewModel globalViewModel;
		[Inject]
		private IGameResourceCollection allGameResources;
		[Inject]
		private GameConfig gameConfig;
		[Inject]
		private Config globalConfig;
		[Inject]
		private RewardsSystemUtils rewardUtils;
		[Inject]
		private IQuestVisualUtility questVisualUtil;
		[Inject]
		private IQuestCollectionConfig questsConfig;
		[Inject]
		private ITimeFormatter timeFormatter;
		[Inject]
		private IEventManager eventManager;
		[Inject]
		private ViewUtil viewUtils;
		[Inject]
		private IResourceManager resourceManager;
		[Inject]
		private ILogger logger;
		#endregion

		public event Action OnUpdate;

		public event Action OnConnected;

		public QuestConfig Quest { get; private set; }
		public CharacterConfig Character { get; private set; }

		public bool HasCharacter
		{
			get
			{
				return Character != null;
			}
		}

		public string QuestTitle
		{
			get
			{
				return Quest.title;
			}
		}

		public string QuestDescription
		{
			get
			{
				return Quest.questQueueSummaryText;
			}
		}

		public Sprite QuestCharacterSprite
		{
			get
			{
				return resourceManager.LoadSpriteFromAtlas(Quest.relationshipCharacter.characterRelationshipSpritePath);
			}
		}

		public int Level
		{
			get
			{
				// Reads the player's stored relationship level resource for the quest's character,
				// not for Character, though the two are normally the same.
				return resourceUtils.GetValue(Quest.relationshipCharacter.relationShipLevel, false);
			}
		}

		public string QuestDuration
		{
			get
			{
				// A zero duration yields an empty string rather than a formatted zero time.
				if (Quest.eventDuration == 0)
					return string.Empty;
				return timeFormatter.formatTime(Quest.eventDuration, true);
			}
		}

		/// <summary>
		/// Progress of first bar. Points/Max progres for current level
		/// </summary>
		public float ProgressBarValue
		{
			get
			{
				// Divides data.points by the point threshold for level + 1, e.g. level 2 with 30
				// points against a level-3 threshold of 120 gives 0.25.
				var data = GetRelationshipLevel();
				var bar = GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, Quest.relationshipCharacter, data.level + 1);
				return (float) data.points/(float) bar;
			}
		}

		public bool IsChangeLocationTooltipActive
		{
			get
			{
				return !CanStartQuest;
			}
		}
		public bool IsOnlyOneCoopQuestTooltipActive
		{
			get
			{
				return !CanStartCoopQuest;
			}
		}

		public bool IsCoop
		{
			get
			{
				return Quest.isCoop;
			}
		}
		public bool IsPremium
		{
			get
			{
				return false;
			}
		}

		public bool IsQuestCanBeStarted
		{
			get
			{
				// A quest counts as blocking here while its state is Available or Active. Any other
				// state, or no quest at all, leaves the start allowed.
				bool questInProgress = quests.GetQuest(Quest) != null && (quests.GetQuest(Quest).State == QuestStateEnum.Available || quests.GetQuest(Quest).State == QuestStateEnum.Active);
				// Besides the quest not being in progress, the current scene must allow the
				// quest's phone call and the phone must be showable.
				return !questInProgress && CanStartQuest && globalViewModel.CanShowPhone;
			}
		}
		public bool CanStartCoopQuest
		{
			get
			{
				// Together with the next line, this allows only one coop quest at a time: any
				// accepted coop quest, or any active coop quest, blocks a new one.
				var acceptedCoopQuestActive = quests.GetAllAcceptedQuests().Contains(x => x.config.isCoop);
				var activeQuest = quests.AllQuests.Contains(x => x.State == QuestStateEnum.Active && x.config.isCoop);
				return !acceptedCoopQuestActive && !activeQuest;
			}
		}
		public string NextQuestPriceText
		{
			get
			{
				// Coop quests show no next-quest price.
				return !IsCoop ? gameConfig.grindQuestConfig.nextQuestPrice.Value.ToString () : string.Empty;
			}
		}

		public bool HasQuestConditionGameResource
		{
			get
			{
				return GetQuestConditionGameResource() != null;
			}
		}
		public Sprite RequiredResourceImage
		{
			get
			{
				// Dereferences the condition directly, so read this and RequiredResourceText only
				// when HasQuestConditionGameResource is true.
				return GetQuestConditionGameResource().resource.sprite;
			}
		}
		public string RequiredResourceText
		{
			get
			{
				return GetQuestConditionGameResource().amount.ToString();
			}
		}

		public string CoopTimerText
		{
			get
			{
				return timeFormatter.formatTime(Quest.turnDownQuestTime, false);
			}
		}
		public string CoopFriendsCountText
		{
			get
			{
				return Quest.requiredNumberOfFriends.ToString();
			}
		}

		public bool IsConnected
		{
			get
			{
				return false;
			}
		}

		public bool IsMaxLevelReached
		{
			get
			{
				// Compares the quest character's level against the cap for Character.
				return Level >= GameConfigHelper.GetRelationshipLevelCap(gameConfig, Character);
			}
		}

		#region IModel implementation

		public void Init()
		{
			globalViewModel.OnSlideInIsShowingChanged += OnSlideInIsShowingChangedHandler;
			eventManager.AddListener<QuestModelEvent>(OnQuestUpdatedHandler);
		}

		public void Uninit()
		{
			globalViewModel.OnSlideInIsShowingChanged -= OnSlideInIsShowingChangedHandler;
			eventManager.RemoveListener<QuestModelEvent>(OnQuestUpdatedHandler);

			// Only OnUpdate is cleared; OnConnected subscribers are left in place.
			OnUpdate = null;
		}

		#endregion

		public void SetCharacter(CharacterConfig character)
		{
			// Quest is resolved before Update fires, so listeners read the new character's quest.
			Character = character;
			UpdateQuest();
			Update();
		}

		public void Invalidate()
		{
			// Re-runs the lookup for the same character, picking up a grind quest that has changed
			// since the last call.
			SetCharacter(Character);
		}

		public GameResourceTransaction[] GetRewards()
		{
			// For coop quests the full reward list is replaced by the player's bonus share
			// computed from the coopQuests config.
			var rewards = Quest.GetRewards(true, 1f, allGameResources, gameConfig, resourceUtils, rewardUtils, resModel, random, Quest.relationshipCharacter);
			if (Quest.isCoop)
			{
				var bonusRewardModel = new QuestBonusRewardModel(rewards, Quest, gameConfig.coopQuests);
				return bonusRewardModel.GetPlayerBonusRewards();
			}
			return rewards;
		}

		public string GetPlayerRewards()
		{
			// Non-coop quests have no player bonus text; coop quests build the same bonus model as
			// GetRewards and format it through the bonus view model.
			if (!Quest.isCoop)
				return string.Empty;
			var rewards = Quest.GetRewards(true, 1f, allGameResources, gameConfig, resourceUtils, rewardUtils, resModel, random, Quest.relationshipCharacter);
			var bonusRewardModel = new QuestBonusRewardModel(rewards, Quest, gameConfig.coopQuests);
			var bonusViewModel = new QuestBonusRewardViewModel(bonusRewardModel);
			return bonusViewModel.GetPlayerBonus();
		}

		public void Login()
		{
		}

		private void SocialModelOnRequestSentHandler(bool success, bool cancelled)
		{
		}

		private void UpdateQuest()
		{
			// A missing config covers any id, including the -1 that QuestSidebarGrindQuestItem
			// treats as no quest, and leads to a warning and regeneration.
			var questId = quests.grindQuestModel.GetGrindQuestIdByCharacterId(Character.id);
			Quest = questsConfig.GetQuestById(questId);
			if(Quest == null)
			{
				logger.LogWarning("QuestSidebarGrindQuestDetailsViewModel", string.Format("Grind quest with id {0} does not exist", questId));
				RegenerateQuest();
			}
		}

		private void RegenerateQuest()
		{
			// Requests new available grind quests for this one character only, then repeats the
			// lookup so Quest holds the regenerated config.
			var cmd = new UpdateAvailableGrindQuestsCommand(false, new[]
			{
				Character
			});
			commandExecutor.Execute(cmd, null);
			UpdateQuest();
		}

		private LevelAndPoints GetRelationshipLevel()
		{
			var currentLevel = resourceUtils.GetValue(Quest.relationshipCharacter.relationShipLevel, false);
			var currentPoints = resourceUtils.GetValue(Quest.relationshipCharacter.relationShipPoints, false);
			var newData = GameConfigHelper.GetRelationshipLevel(gameConfig, Quest.relationshipCharacter, currentPoints, currentLevel);
			return newData;
		}

		private void Update()
		{
			OnUpdate.Dispatch();
		}

		private bool CanStartQuest
		{
			get
			{
				return Quest.CanStartQuestPhoneCallInScene(globalViewModel.CurrentSceneConfig.SceneName);
			}
		}

		private QuestConditionGameResource GetQuestConditionGameResource()
		{
			// A condition counts as absent when it has no resource or a zero amount, so
			// HasQuestConditionGameResource is false in those cases too.
			var gameResCondition = Quest.GetFirstQuestConditionGameResource(QuestStateEnum.Active);
			if(gameResCondition != null && gameResCondition.resource != null && gameResCondition.amount != 0)
				return gameResCondition;
			return null;
		}
		#region Events
		/// <summary>
		/// Every quest model event, whatever quest it concerns, refreshes the page.
		/// </summary>
		private void OnQuestUpdatedHandler(QuestModelEvent q)
		{
			Update();
		}

		private void OnSlideInIsShowingChangedHandler()
		{
			Update();
		}
		#endregion
	}
}
