/*
 * Fills a quest details card in the sidebar from a quest and keeps it in step with that quest.
 * Assigning ViewModel runs SetQuest, which fills rewards, description, helper text and title
 * colour, then picks the locked, location-unlock or available panel, starts the countdown and
 * picks the background and required-resource display. SetData is the other entry point: it writes
 * only a title and description and hides every quest-specific element. Init binds the timer to its
 * text, adds the button listeners and subscribes to GameResourceEvent, whose UpdateView type
 * re-runs the lock check. Reset and OnDestroy remove these again; the quest and myQuest fields
 * carry the shown quest between these methods.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.UI;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Utilities.TimeUtils;
using Hollywood.Configs;
using Hollywood.Views.Rewards;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Game.Events;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Enums;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class QuestSidebarDetailsItem : UIView, ISidebarDetailsView<SidebarDetailsData>, ISidebarDetailsItemView
	{
		[SerializeField] private RectTransform rectTransform;

		[Header("Quest details")]
		[SerializeField] private StandardText titleText;
		[SerializeField] private StandardText descriptionText;
		[SerializeField] private Transform availablePanel;
		[SerializeField] private Transform lockedPanel;
		[SerializeField] private Transform bottomPanel;
		[SerializeField] private RewardsWidget rewardsWidget;
		[SerializeField] private Transform timerPanel;
		[SerializeField] private Image cardImage;
		[SerializeField] private Image ResourcelockedImage;
		[SerializeField] private Image relationshipIcon;
		[SerializeField] private StandardText lockedAmountText;
		[SerializeField] private StandardText lockedDescriptionText;
		[SerializeField] private Color usualTitleTextColor;
		[SerializeField] private Image coopTitleIcon;
		[SerializeField] private Color coopTitleTextColor;

		[Header("Quest - Location Locked")]
		[SerializeField] private RectTransform locationUnlockPanel;

		[SerializeField] private Image locationImage;
		[SerializeField] private StandardText costAmount;

		[Header("Timer")]
		[SerializeField] private Button startNowButton;

		[SerializeField] private StandardText timerPrefixText;
		[SerializeField] private StandardText timerValueText;

		[Header("Other")]
		[SerializeField] private RectTransform mainPanel;
		[SerializeField] private RectTransform arrowRect;
		[SerializeField] private float bottomOffset;
		[SerializeField] private StandardText helperText;

		[Header("Background")]
		[SerializeField] protected Image headerBackgroundImage;
		[SerializeField] protected Image backgroundImage;
		[SerializeField] protected Sprite storyQuestHeaderSprite;
		[SerializeField] protected Sprite storyQuestBackgroundSprite;
		[SerializeField] protected Sprite relationshipHeaderSprite;
		[SerializeField] protected Sprite relationshipBackgroundSprite;
		[SerializeField] protected Sprite romanceHeaderSprite;
		[SerializeField] protected Sprite romanceBackgroundSprite;

		[Header("Required Resource")]
		[SerializeField] protected GameObject requiredResourcePanel;
		[SerializeField] protected Image requiredResourceImage;
		[SerializeField] protected StandardText requiredResourceText;
		[SerializeField] protected Button showMeButton;

		private enum TimerState
		{
			Hidden,
			EndsIn,
			AvailableIn,
		}

		private QuestSidebarItemViewModel viewModel;

		[Inject] private Configs.Config config;
		[Inject] private IGameResourceModel gameResources;
		[Inject] private IQuestsModel quests;
		[Inject] private IQuestUtilities questUtils;
		[Inject] private ICharacterCollectionConfig characters;
		[Inject] private ICheckpointModel checkpoints;
		[Inject] private IResourceUtils resUtils;
		[Inject] private PopUpManager popUpManager;
		[Inject] private LocationModel locationModel;
		[Inject] private LocationSystemUtils locationUtils;
		[Inject] private IGameResourceCollection allGameResources;
		[Inject] private GameConfig gameConfig;
		[Inject] private IRandomGenerator random;
		[Inject] private ITimeProvider timeProvider;
		[Inject] private Timer timer;
		[Inject] private RewardsSystemUtils rewardUtils;
		[Inject] private ILocalizationManager localization;
		[Inject] private IEventManager eventManager;
		[Inject] private GateQuestReminderTutorial gateQUestReminder;

		private QuestModel myQuest;
		private RewardsWidget lockedRewardsWidget;
		private QuestModel quest;
		private bool locked;
		private float defaultArrowOffset;
		private bool defaultArrowOffsetCaptured;

		public RectTransform MyRectTransform
		{
			get { return rectTransform; }
		}

		/// <summary>
		/// Size of the main panel with bottomOffset taken off its height; for example a sizeDelta
		/// of (300, 500) and a bottomOffset of 40 give (300, 460).
		/// </summary>
		public Vector2 FrameRect
		{
			get
			{
				Vector2 mainPanelSize = mainPanel.sizeDelta;
				return new Vector2(mainPanelSize.x, mainPanel.sizeDelta.y - bottomOffset);
			}
		}

		public QuestSidebarItemViewModel ViewModel
		{
			get { return viewModel; }
			set { SetViewModel(value); }
		}

		public Color DescriptionColor
		{
			get { return this.descriptionText.color; }
			set { this.descriptionText.color = value; }
		}

		/// <summary>
		/// The value is relative to the arrow's prefab position: with a captured default y of 12,
		/// setting 100 puts the arrow at y 112. Before Init has captured the default, the offset is
		/// 0.
		/// </summary>
		public float ArrowPosition
		{
			set { arrowRect.anchoredPosition = new Vector2(arrowRect.anchoredPosition.x, value + defaultArrowOffset); }
		}

		/// <summary>
		/// Base initialisation and reward widget injection run only on the first call, but the
		/// timer binding, button listeners and event subscription below run on every call. Reset
		/// clears the button listeners, and OnDestroy also removes the event subscription.
		/// </summary>
		public override void Init()
		{
			if (!Inited)
			{
				base.Init();

				rewardsWidget.InjectMono();
			}

			// The arrow's starting y is captured once, so a later Init does not take an already
			// moved arrow as its base position.
			if (arrowRect != null && !defaultArrowOffsetCaptured)
			{
				defaultArrowOffset = arrowRect.anchoredPosition.y;
				defaultArrowOffsetCaptured = true;
			}

			if (timer != null)
			{
				timer.Init(timerValueText, TimerExpired);
			}

			startNowButton.onClick.AddListener(OnStartNowButton);
			showMeButton.onClick.AddListener(OnShowMeButtonClicked);
			if (eventManager != null)
			{
				eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);
			}
		}

		/// <summary>
		/// Removes every listener on both buttons, including any not added by Init, and releases
		/// the timer. The GameResourceEvent subscription stays until OnDestroy.
		/// </summary>
		public void Reset()
		{
			showMeButton.onClick.RemoveAllListeners();
			startNowButton.onClick.RemoveAllListeners();
			if (timer != null)
			{
				timer.Uninit();
			}
		}

		private void OnShowMeButtonClicked()
		{
			var showMeEvent = new ShowMeEvent
			{
				quest = quest
			};

			// The card is hidden before the event goes out, so listeners that react to the
			// ShowMeEvent see it already closed.
			Hide();

			showMeEvent.Dispatch();
		}

		/// <summary>
		/// Each reference is null-checked before it is released.
		/// </summary>
		protected override void OnDestroy()
		{
			if (this != null && transform != null)
			{
				base.OnDestroy();
			}

			if (timer != null)
			{
				timer.Uninit();
			}

			if (eventManager != null)
			{
				eventManager.RemoveListener<GameResourceEvent>(GameResourceEventHandler);
			}

			if (showMeButton != null)
			{
				showMeButton.onClick.RemoveAllListeners();
			}

			if (startNowButton != null)
			{
				startNowButton.onClick.RemoveAllListeners();
			}
		}

		public override void UpdateWidgets()
		{
			base.UpdateWidgets();

			rewardsWidget.Reset();
		}

		/// <summary>
		/// Runs the normal widget update, then adds two rewards valued 5 and 10 with no resource or
		/// sprite, so the widget has content in the editor.
		/// </summary>
		public override void EditorUpdateWidgets()
		{
			UpdateWidgets();

			base.EditorUpdateWidgets();

			rewardsWidget.Reset();
			rewardsWidget.AddReward(5, null, null);
			rewardsWidget.AddReward(10, null, null);
		}

		/// <summary>
		/// The value is passed to the base setter only when it changes, so setting the current
		/// state again does nothing.
		/// </summary>
		public override bool Active
		{
			set
			{
				if (Active != value)
				{
					base.Active = value;
				}
			}
		}

		/// <summary>
		/// With true, only the locked panel shows. With false, both the available panel and the
		/// location unlock panel show.
		/// </summary>
		private void ActivateLock(bool value)
		{
			lockedPanel.gameObject.SetActive(value);
			availablePanel.gameObject.SetActive(!value);
			locationUnlockPanel.gameObject.SetActive(!value);
		}

		/// <summary>
		/// A null sprite hides the image. SetNativeSize resizes the image to the sprite's own pixel
		/// size.
		/// </summary>
		private static void SetSprite(Image image, Sprite sprite)
		{
			image.gameObject.SetActive(sprite != null);
			image.sprite = sprite;
			image.SetNativeSize();
		}

		/// <summary>
		/// Stores the quest for HasTimer. When time is left, a quest that is not Active counts down
		/// as "available in", and an Active one counts down as "ends in". Zero or negative seconds
		/// hide the timer.
		/// </summary>
		private void SetTimer(QuestModel quest)
		{
			myQuest = quest;

			var durationInSeconds = quest.SecondsLeft(timeProvider);

			if (durationInSeconds > 0)
			{
				var t = quest.State != QuestStateEnum.Active ? TimerState.AvailableIn : TimerState.EndsIn;
				StartTimer(t, durationInSeconds);
			}
			else
			{
				StartTimer(TimerState.Hidden, 0);
			}
		}

		private void StartTimer(TimerState timerState, int durationInSeconds)
		{
			switch (timerState)
			{
				// Returns early so the timer panel below is not shown again.
				case TimerState.Hidden:
					timer.StopTimer();
					timerPanel.gameObject.SetActive(false);
					return;
				case TimerState.EndsIn:
					timerPrefixText.TextKey = "QuestSidebarDetailsView.TimerPrefix.Ends";
					// The start-now button appears only while a quest waits to become available;
					// it stays hidden while an active quest is ending.
					startNowButton.gameObject.SetActive(false);
					break;
				case TimerState.AvailableIn:
					timerPrefixText.TextKey = "QuestSidebarDetailsView.TimerPrefix.Available";
					startNowButton.gameObject.SetActive(true);
					break;
			}

			timerPanel.gameObject.SetActive(true);
			timer.StartTimer(durationInSeconds);
		}

		/// <summary>
		/// Fires when the countdown ends: hides the panel and broadcasts a TimerEvent.
		/// </summary>
		private void TimerExpired()
		{
			timerPanel.gameObject.SetActive(false);
			var timerEvent = new TimerEvent();
			timerEvent.Dispatch();
		}

		private void OnStartNowButton()
		{
			// The skip price comes from the seconds still left. A free skip is applied at once;
			// otherwise the skip popup opens for this quest. The card hides in both cases.
			var price = config.Game.GetTimeSkipPrice(quest.SecondsLeft(timeProvider));

			if (price == 0)
			{
				quest.SkipQuestTimer();
			}
			else
			{
				var questTimerSkipPopup = popUpManager.Show<QuestTimerSkipPopup>();
				questTimerSkipPopup.SetData(quest);
			}

			Hide();
		}

		/// <summary>
		/// True only while the timer panel is visible in the hierarchy and the stored quest is not
		/// Active, which matches the "available in" countdown.
		/// </summary>
		public bool HasTimer => timerPanel.gameObject.activeInHierarchy && myQuest.State != QuestStateEnum.Active;

		/// <summary>
		/// When a countdown to availability is showing, clicking the card acts like pressing
		/// start-now.
		/// </summary>
		public override void OnClick()
		{
			base.OnClick();
			if (HasTimer)
			{
				OnStartNowButton();
			}
		}

		private void SetViewModel(QuestSidebarItemViewModel viewModel)
		{
			this.viewModel = viewModel;
			SetQuest(viewModel.Quest);
		}

		/// <summary>
		/// Rebuilds the whole card for the quest. The order matters: the lock check must run before
		/// UpdateRequiredResource, which reads the locked panel's state.
		/// </summary>
		private void SetQuest(QuestModel quest)
		{
			this.quest = quest;

			// Turns these elements back on, since a previous SetData call may have hidden them.
			costAmount.gameObject.SetActive(true);
			timerPrefixText.gameObject.SetActive(true);
			timerValueText.gameObject.SetActive(true);
			requiredResourceImage.gameObject.SetActive(true);
			requiredResourceText.gameObject.SetActive(true);

			// setup quest rewards
			rewardsWidget.Reset();
			// Shows at most 3 rewards.
			rewardsWidget.MaxItems = 3;

			// setup mystery quest
			cardImage.gameObject.SetActive(quest.config.mysteryQuest);


			// get character
			var character = quest.GetAttachedCharacter(this.characters);

			var questRewards = quest.config.GetRewards(true, 1, allGameResources, gameConfig,
													resUtils, rewardUtils, gameResources, random, character);

			// For coop quests the listed rewards are replaced by the player's bonus rewards, and
			// each value is drawn in the bonus colour.
			if (quest.config.isCoop)
			{
				var questBonusRewardModel =
					new QuestBonusRewardModel(questRewards, quest.config, gameConfig.coopQuests);
				questRewards = questBonusRewardModel.GetPlayerBonusRewards();
			}
			foreach (var reward in questRewards)
			{
				// Only cash, experience and relationship points are listed; other rewards
				// are left out of the card.
				if (reward.resource.id == (int)GameResourceEnum.Cash || reward.resource.id == (int)GameResourceEnum.Experience ||
					reward.resource.type == GameResourceType.RelationshipPoints)
				{
					var rw = rewardsWidget.AddReward(reward.Value, reward.resource, reward.resource.sprite);
					if (quest.config.isCoop)
					{
						rw.ValueColor = gameConfig.rewardsWidgetBonusColor;
					}
				}
			}

			// With no listed rewards the reward widget hides. The bottom panel hides only when no
			// time is left either; otherwise it keeps its current state.
			if (rewardsWidget.RewardsCount == 0)
			{
				rewardsWidget.gameObject.SetActive(false);

				if (this.quest.SecondsLeft(timeProvider) <= 0)
				{
					bottomPanel.gameObject.SetActive(false);
				}
			}
			else
			{
				bottomPanel.gameObject.SetActive(true);
				rewardsWidget.gameObject.SetActive(true);
			}

			// A Finished quest whose completion check fails is shown as failed.
			var isFailLockUnlocked =
				quest.State == QuestStateEnum.Finished && !quest.IsQuestComplete(checkpoints, resUtils, gameConfig);

			var descriptionText = "";
			// An Active quest prefers its event sidebar text and falls back to the queue summary.
			// A Finished quest gets the summary with a "Failed:" or "Finished:" prefix. Every
			// other state gets the plain summary.
			if (quest.State == QuestStateEnum.Active)
			{
				var questSummaryText = quest.config.questEventSidebarText;
				if (!string.IsNullOrEmpty(questSummaryText))
				{
					descriptionText = this.localization.Get(questSummaryText);
				}
				else
				{
					descriptionText = this.localization.Get(quest.config.questQueueSummaryText);
				}
			}
			else if (quest.State == QuestStateEnum.Finished)
			{
				if (isFailLockUnlocked)
				{
					descriptionText = $"Failed: {this.localization.Get(quest.config.questQueueSummaryText)}";
				}
				else
				{
					descriptionText = $"Finished: {this.localization.Get(quest.config.questQueueSummaryText)}";
				}
			}
			else
			{
				descriptionText = this.localization.Get(quest.config.questQueueSummaryText);
			}

			// Helper text shows for Finished and Failed quests. Only the Finished case sets the
			// text here, choosing the failed or complete key from the same completion check; a
			// Failed quest shows the object with its existing text.
			var questState = viewModel.Quest.State;

			var showHelperText = questState == QuestStateEnum.Finished || questState == QuestStateEnum.Failed;
			if (showHelperText && questState == QuestStateEnum.Finished)
			{
				if (isFailLockUnlocked)
				{
					this.helperText.text = this.localization.Get("quest_sidebar_view_item.helpertext.failed");
				}
				else
				{
					this.helperText.text = this.localization.Get("quest_sidebar_view_item.helpertext.complete");
				}
			}

			this.helperText.gameObject.SetActive(showHelperText);

			this.descriptionText.text = descriptionText;
			this.titleText.text = this.localization.Get(quest.config.title);
			this.titleText.color = !quest.config.isCoop ? usualTitleTextColor : coopTitleTextColor;

			// Show-me is hidden before the lock check, and ActivateLockedPanel may turn it back
			// on.
			showMeButton.gameObject.SetActive(false);

			CheckForLock();

			SetTimer(quest);

			// Gender-specific quests get the romance sprites, Relationship quests get the
			// relationship sprites, and all others get the story sprites. When a sprite or image
			// is unassigned, the image keeps its previous sprite.
			if (quest.config.isGenderSpecific)
			{
				if (romanceBackgroundSprite != null && backgroundImage != null)
				{
					backgroundImage.sprite = romanceBackgroundSprite;
				}

				if (romanceHeaderSprite != null && headerBackgroundImage != null)
				{
					headerBackgroundImage.sprite = romanceHeaderSprite;
				}
			}
			else
			{
				if (quest.config.type == QuestTypeEnum.Relationship)
				{
					if (relationshipBackgroundSprite != null && backgroundImage != null)
					{
						backgroundImage.sprite = relationshipBackgroundSprite;
					}

					if (relationshipHeaderSprite != null && headerBackgroundImage != null)
					{
						headerBackgroundImage.sprite = relationshipHeaderSprite;
					}
				}
				else
				{
					if (storyQuestBackgroundSprite != null && backgroundImage != null)
					{
						backgroundImage.sprite = storyQuestBackgroundSprite;
					}

					if (storyQuestHeaderSprite != null && headerBackgroundImage != null)
					{
						headerBackgroundImage.sprite = storyQuestHeaderSprite;
					}
				}
			}

			coopTitleIcon.gameObject.SetActive(quest.config.isCoop);

			UpdateRequiredResource();
		}

		/// <summary>
		/// Hidden while the quest is locked. Otherwise it shows the first game-resource condition
		/// for the Active state, for example its sprite and "3" for an amount of 3. It stays hidden
		/// when there is no condition, no resource or a zero amount.
		/// </summary>
		private void UpdateRequiredResource()
		{
			// activeSelf reflects the lock state set by CheckForLock, even while this item or its
			// parent is hidden.
			if (this.lockedPanel.gameObject.activeSelf)
			{
				// if locked, state is unknown
				requiredResourcePanel.SetActive(false);
				return;
			}

			// find active condition resource
			var condition = quest.config.GetFirstQuestConditionGameResource(QuestStateEnum.Active);

			// check that condition and resource are there and have amount
			if (condition == null || condition.resource == null
								|| condition.amount == 0)
			{
				// if not, disable and return
				requiredResourcePanel.SetActive(false);
				return;
			}

			requiredResourceImage.sprite = condition.resource.sprite;
			requiredResourceText.text = condition.amount.ToString();
			requiredResourcePanel.SetActive(true);
		}

		private void CheckForLock()
		{
			// A resource condition lock takes precedence, with the general lock condition as a
			// fallback. A location-type lock shows the location unlock panel, any other lock shows
			// the locked panel, and no lock shows the available panel alone.
			var resourceConditionLock =
				FenbeVex.QuestEngine.Utilities.QuestSidebarUtils.GetResourceConditionLock(quest, resUtils, config.Characters,
															localization, locationModel, locationUtils)
				?? FenbeVex.QuestEngine.Utilities.QuestSidebarUtils.GetLockCondition(quest, resUtils, config.Characters, localization);

			if (resourceConditionLock != null)
			{
				if (resourceConditionLock.requirementType != LocationSystemUtils.LocationRequirements.RequirementType
																				.Location)
				{
					this.ActivateLockedPanel(resourceConditionLock);
				}
				else
				{
					this.ActivateLocationUnlockPanel(resourceConditionLock);
				}
			}
			else
			{
				this.ActivateAvailablePanelOnly();
			}
		}

		/// <summary>
		/// The bottom panel shows only when the lock has an icon. A message or level text that is
		/// empty or a single space hides its text. The message is used as a text key, while the
		/// level text is written as it is.
		/// </summary>
		private void ActivateLockedPanel(FenbeVex.QuestEngine.Utilities.QuestLock questLock)
		{
			ActivateLock(questLock != null);
			this.bottomPanel.gameObject.SetActive(questLock != null && questLock.icon != null);

			if (string.IsNullOrEmpty(questLock.message) || questLock.message == " ")
			{
				this.lockedDescriptionText.gameObject.SetActive(false);
			}
			else
			{
				this.lockedDescriptionText.TextKey = questLock.message;
				this.lockedDescriptionText.gameObject.SetActive(true);
			}

			if (string.IsNullOrEmpty(questLock.levelText) || questLock.levelText == " ")
			{
				this.lockedAmountText.gameObject.SetActive(false);
			}
			else
			{
				this.lockedAmountText.gameObject.SetActive(true);
				this.lockedAmountText.text = questLock.levelText;
			}

			SetSprite(ResourcelockedImage, questLock.icon);

			// The relationship icon sprite is loaded from the character's icon path only when the
			// lock names a character. The icon itself is visible only for relationship-level
			// locks.
			if (questLock.character != null)
			{
				relationshipIcon.sprite =
					InjectableExtensions.Resolve<IResourceManager>().LoadSpriteFromAtlas(questLock.character
																								.characterRelationshipIconPath);
			}

			relationshipIcon.gameObject.SetActive(questLock.requirementType ==
												LocationSystemUtils.LocationRequirements.RequirementType
																	.RelationshipLevel);

			// Whether show-me appears is decided by the gate quest reminder tutorial.
			showMeButton.gameObject.SetActive(EnableShowMe);
		}

		private bool EnableShowMe => gateQUestReminder.EnableShowMe();

		/// <summary>
		/// The cost text and location image are replaced only when the lock supplies them;
		/// otherwise they keep the values from the quest shown before.
		/// </summary>
		private void ActivateLocationUnlockPanel(FenbeVex.QuestEngine.Utilities.QuestLock questLock)
		{
			lockedPanel.gameObject.SetActive(false);
			availablePanel.gameObject.SetActive(false);

			if (!string.IsNullOrEmpty(questLock.levelText))
			{
				costAmount.text = questLock.levelText;
			}

			if (questLock.icon != null)
			{
				locationImage.sprite = questLock.icon;
			}

			locationUnlockPanel.gameObject.SetActive(true);
		}

		private void ActivateAvailablePanelOnly()
		{
			lockedPanel.gameObject.SetActive(false);
			availablePanel.gameObject.SetActive(true);
			locationUnlockPanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Only UpdateView events refresh the lock panels; rewards, the timer and the required
		/// resource are not rebuilt here.
		/// </summary>
		private void GameResourceEventHandler(GameResourceEvent e)
		{
			if (e.type == GameResourceEvent.GameResourceEventType.UpdateView)
			{
				CheckForLock();
			}
		}

		/// <summary>
		/// Sets a plain title and description, then hides every quest-specific element. A later
		/// SetQuest turns the needed ones back on.
		/// </summary>
		public void SetData(SidebarDetailsData data)
		{
			titleText.text = data.title;
			descriptionText.text = data.description;

			DisableElemets();
		}

		private void DisableElemets()
		{
			// Only these two panels are null-checked, using Unity's object-to-bool conversion;
			// every other reference below is used directly.
			if (lockedPanel) lockedPanel.gameObject.SetActive(false);
			if (bottomPanel) bottomPanel.gameObject.SetActive(false);
			rewardsWidget.gameObject.SetActive(false);
			timerPanel.gameObject.SetActive(false);
			cardImage.gameObject.SetActive(false);
			ResourcelockedImage.gameObject.SetActive(false);
			relationshipIcon.gameObject.SetActive(false);
			lockedAmountText.gameObject.SetActive(false);
			lockedDescriptionText.gameObject.SetActive(false);
			coopTitleIcon.gameObject.SetActive(false);
			locationUnlockPanel.gameObject.SetActive(false);
			costAmount.gameObject.SetActive(false);
			startNowButton.gameObject.SetActive(false);
			timerPrefixText.gameObject.SetActive(false);
			timerValueText.gameObject.SetActive(false);
			helperText.gameObject.SetActive(false);

			requiredResourcePanel.gameObject.SetActive(false);
			requiredResourceImage.gameObject.SetActive(false);
			requiredResourceText.gameObject.SetActive(false);
			showMeButton.gameObject.SetActive(false);
			coopTitleIcon.gameObject.SetActive(false);
			locationUnlockPanel.gameObject.SetActive(false);
		}
	}
}
