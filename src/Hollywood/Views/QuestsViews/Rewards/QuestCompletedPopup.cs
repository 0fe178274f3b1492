/*
 * Fills in and runs the popup shown when a quest ends, whether it was completed or failed.
 * UpdateWidgets builds the progress bar and the extra info panel. SetData then fills the text,
 * rewards, coop panels, backgrounds and character frames from one QuestCompletedPopupData.
 * Character models load asynchronously, and each load callback and ShowComplete signal a shared
 * SemaphoreTask, which holds the task that plays the celebration or sad animation. Closing through
 * Hide or the OK button goes through Collect, which animates the rewards on success before hiding.
 */
using System;
using System.Collections.Generic;
using Hollywood.Views.Rewards;
using Hollywood.Views.UI;
using Hollywood.Views.VisualEffects;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.Tasks;
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.UI;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews.Rewards
{
	public class QuestCompletedPopup : PopupView, IVisualEffectsSender, IPopUpView, IMonoBehaviour, IQuestCompletedPopup
	{
		[SerializeField]
		protected StandardText text1;

		[SerializeField]
		protected StandardText text2;

		[SerializeField]
		protected Button button2;

		[SerializeField]
		protected Button premiumButton;

		[SerializeField]
		protected Image image;

		[Header("Background"), SerializeField]
		protected Image headerBackgroundImage;

		[SerializeField]
		protected Image backgroundImage;

		[SerializeField]
		protected Sprite relationshipHeaderSprite;

		[SerializeField]
		protected Sprite relationshipBackgroundSprite;

		[SerializeField]
		protected Sprite romanceHeaderSprite;

		[SerializeField]
		protected Sprite romanceBackgroundSprite;

		[Header("Character"), SerializeField]
		protected StandardText characterNameText;

		[SerializeField]
		protected Transform characterFrame;

		[SerializeField]
		protected Transform[] characterFrames;

		[Header("Effects"), SerializeField]
		protected GameObject particleEffect;

		[Header("Panels"), SerializeField]
		protected Transform progressBarPanel;

		[SerializeField]
		protected Transform characterNamePanel;

		[SerializeField]
		protected Transform questFailedPanel;

		[SerializeField]
		[Header("Rewards")]
		protected RewardsWidget rewardsWidgetPanel;

		[SerializeField]
		[Header("Coop")]
		protected Transform coopPanel;

		[SerializeField]
		protected StandardText coopPanelText;

		[SerializeField]
		private StandardText coopMultiplierText;

		[SerializeField]
		private Transform coopFriendsRewardsPanel;

		[SerializeField]
		private RewardsWidget coopFriendsRewardsWidget;

		[SerializeField]
		[Header("Other")]
		protected Transform extraInfoPanelPlaceHolder;

		[SerializeField]
		protected QuestProgressBarReputationView.StarInformation[] stars;

		[SerializeField]
		protected Animator starsAnimator;

		[SerializeField]
		protected Transform starsPanel;

		[Inject]
		private ILocalizationManager localization;

		[Inject]
		private IWidgetManager widgetManager;

		[Inject]
		private ICheckpointModel checkpoints;

		[Inject]
		private ICommandExecutor executor;

		[Inject]
		private ICharacterFactory characterFactory;

		[Inject]
		private GameConfig gameConfig;

		private const string extraInfoCheckpointKey = "questCompleteInfoText";

		private ExtraInfoPanelView extraInfoView;

		/// <summary>
		/// Created by UpdateWidgets. SetData can apply progress only if UpdateWidgets ran first;
		/// otherwise the progress data is skipped.
		/// </summary>
		protected QuestProgressBarReputationView progressBarView;

		/// <summary>
		/// Holds the animation task until enough signals arrive. It stays null until SetData
		/// receives a character list.
		/// </summary>
		private SemaphoreTask animationRunner;

		/// <summary>
		/// Copied from the data so that Collect knows whether there are rewards to animate.
		/// </summary>
		private bool questCompleted;

		public override void Init()
		{
			base.Init();
			rewardsWidgetPanel.InjectMono();
		}

		protected override void ShowComplete()
		{
			base.ShowComplete();
			if (animationRunner != null)
			{
				// This is the extra signal counted by the "+ 1" in SetData, so the animation also
				// waits for the show transition, not only for the character loads.
				animationRunner.Signal();
			}
		}

		public void SetData(QuestCompletedPopupData data)
		{
			headerText.TextKey = data.title;
			questCompleted = data.questCompleted;
			if (progressBarView != null)
			{
				if (data.showProgress)
				{
					progressBarView.Progress = data.progress;
				}
				else
				{
					// Hiding the bar also hides the stars panel that UpdateWidgets linked to the
					// bar view.
					progressBarView.Active = false;
					starsPanel.gameObject.SetActive(false);
				}
			}
			if (coopPanel != null && coopPanelText != null)
			{
				coopPanel.gameObject.SetActive(data.coopQuest);
				coopPanelText.TextKey = "questcompletedpopup.cooppaneltext";
			}
			// Rewards whose resource is null are skipped. In a coop quest every added reward value
			// is drawn in the config's bonus colour.
			foreach (GameResourceTransaction reward in data.rewards)
			{
				if (reward.resource != null)
				{
					RewardWidget rewardWidget = rewardsWidgetPanel.AddReward(reward.Value, reward.resource, reward.resource.sprite);
					if (data.coopQuest)
					{
						rewardWidget.ValueColor = gameConfig.rewardsWidgetBonusColor;
					}
				}
			}
			if (coopMultiplierText != null)
			{
				coopMultiplierText.TextKey = data.playerBonus;
			}
			if (coopFriendsRewardsPanel != null)
			{
				coopFriendsRewardsPanel.gameObject.SetActive(data.coopQuest);
			}
			if (data.coopQuest && coopFriendsRewardsWidget != null)
			{
				UpdateCoopFriendRewardWidget(data);
			}
			// A null list means no affiliated characters: the frame is hidden and the name falls
			// back to the localized "me" string.
			bool hasCharacters = data.characters != null;
			if (hasCharacters)
			{
				// Example: 3 characters and 2 group frames give characterCount 2, so the runner
				// waits for 3 signals, two from character loads and one from ShowComplete.
				int characterCount = Math.Min(data.characters.Count, characterFrames.Length);
				animationRunner = new SemaphoreTask(characterCount + 1, new Task(delegate
				{
					AnimationNameMethod getAnimationName;
					// The group celebration needs more than one character and a completed quest.
					// Otherwise a failed quest plays "Sad" on every view and a completed one plays
					// "LevelUp".
					if (characterCount > 1 && data.questCompleted)
					{
						getAnimationName = GroupAnimationName("PlayerF_Anim_GroupCelebration{1}_Position{0}");
					}
					else
					{
						string name = ((!data.questCompleted) ? "Sad" : "LevelUp");
						getAnimationName = AnimationName(name);
					}
					PlayAnimation(getAnimationName);
				}));
				SetAffiliatedCharacters(data.characters);
			}
			else
			{
				characterNameText.text = localization["me"];
			}
			characterFrame.gameObject.SetActive(hasCharacters);
			rewardsWidgetPanel.gameObject.SetActive(data.questCompleted);
			questFailedPanel.gameObject.SetActive(!data.questCompleted);
			particleEffect.SetActive(data.questCompleted);
			// Romance sprites are applied first. A grind quest then replaces them with
			// relationship sprites, so grind wins when both flags are set.
			if (data.questConfig.isGenderSpecific)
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
			if (!data.grindQuest)
			{
				return;
			}
			if (relationshipBackgroundSprite != null && backgroundImage != null)
			{
				backgroundImage.sprite = relationshipBackgroundSprite;
			}
			if (relationshipHeaderSprite != null && headerBackgroundImage != null)
			{
				headerBackgroundImage.sprite = relationshipHeaderSprite;
			}
		}

		public override void UpdateWidgets()
		{
			base.UpdateWidgets();
			if (progressBarPanel != null)
			{
				// Old children are cleared first so that repeated calls do not stack progress
				// bars.
				progressBarPanel.RemoveChildren();
				progressBarView = widgetManager.Show<QuestProgressBarReputationView>(progressBarPanel);
				progressBarView.stars = stars;
				progressBarView.starsAnimator = starsAnimator;
			}
			InitInfoText();
		}

		public override void EditorUpdateWidgets()
		{
			UpdateWidgets();
			base.EditorUpdateWidgets();
			if (rewardsWidgetPanel != null)
			{
				rewardsWidgetPanel.EditorUpdateWidgets();
			}
		}

		public void InitInfoText()
		{
			if (extraInfoPanelPlaceHolder != null)
			{
				extraInfoView = widgetManager.Show<ExtraInfoPanelView>(extraInfoPanelPlaceHolder, true, true, false);
				extraInfoView.UpdateText("questcompleteview.extra.title", "questcompleteview.extra.info");
			}
			// The extra info panel is shown every time; the checkpoint only decides whether an
			// update command is sent. In edit mode, or without an executor, no command runs.
			CheckpointVO checkpoint;
			checkpoints.Get("questCompleteInfoText", out checkpoint);
			if (extraInfoView != null)
			{
				extraInfoView.gameObject.SetActive(true);
			}
			if (checkpoint == null && executor != null && Application.isPlaying)
			{
				executor.Execute(new UpdateCheckpointCommand("questCompleteInfoText"));
			}
		}

		public override void Hide()
		{
			Collect();
		}

		public override void OkButtonClicked()
		{
			Collect();
		}

		/// <summary>
		/// The closingStarted guard makes a second Hide or OK click during closing do nothing. It
		/// calls base.Hide directly because this class's Hide routes back here.
		/// </summary>
		private void Collect()
		{
			if (!closingStarted)
			{
				if (questCompleted && rewardsWidgetPanel != null)
				{
					rewardsWidgetPanel.AnimateResourceReward();
				}
				CloseClickAction.Dispatch();
				base.Hide();
			}
		}

		protected override void UpdateHeaderWidget()
		{
			AddHeader<PopupHeader2Widget>();
		}

		private void UpdateCoopFriendRewardWidget(QuestCompletedPopupData data)
		{
			// The bonus model derives the friends' share from this quest's rewards and the coop
			// settings. The widget is reset first so old entries do not remain.
			QuestBonusRewardModel questBonusRewardModel = new QuestBonusRewardModel(data.rewards, data.questConfig, gameConfig.coopQuests);
			coopFriendsRewardsWidget.Reset();
			foreach (GameResourceTransaction friendBonusReward in questBonusRewardModel.GetFriendBonusRewards())
			{
				coopFriendsRewardsWidget.AddReward(friendBonusReward.Value, friendBonusReward.resource, null, string.Empty, true);
			}
		}

		private void SetAffiliatedCharacters(IList<CharacterData> data)
		{
			// A single character goes into the main frame, and any other count uses the group
			// frames. Characters beyond the number of frames are not loaded.
			Transform[] frames = ((data.Count != 1) ? characterFrames : new Transform[1] { characterFrame });
			int count = Math.Min(data.Count, frames.Length);
			for (int i = 0; i < count; i++)
			{
				CharacterData character = data[i];
				LoadAffiliatedCharacter(frames[i], character);
			}
		}

		private AnimationNameMethod AnimationName(string name)
		{
			return (int index, int count) => name;
		}

		private AnimationNameMethod GroupAnimationName(string template)
		{
			// Example: for index 0 of 3 the template gives
			// "PlayerF_Anim_GroupCelebration3_Position1", because {0} gets the 1-based index and
			// {1} the total.
			return (int index, int count) => string.Format(template, index + 1, count);
		}

		private void PlayAnimation(AnimationNameMethod getAnimationName)
		{
			IList<CharacterView> characterViews = GetCharacterViews();
			// The total is the number of views found in all frames, not the character count from
			// SetData.
			int total = characterViews.Count;
			for (int i = 0; i < characterViews.Count; i++)
			{
				CharacterView characterView = characterViews[i];
				string animationName = getAnimationName(i, total);
				characterView.PlayAnimation(animationName);
			}
		}

		private IList<CharacterView> GetCharacterViews()
		{
			List<CharacterView> views = new List<CharacterView>();
			List<Transform> frames = new List<Transform>();
			frames.Add(characterFrame);
			frames.AddRange(characterFrames);
			foreach (Transform frame in frames)
			{
				// Passing true includes views on inactive objects, so hidden frames are searched
				// too.
				CharacterView[] componentsInChildren = frame.GetComponentsInChildren<CharacterView>(true);
				if (componentsInChildren != null)
				{
					views.AddRange(componentsInChildren);
				}
			}
			return views;
		}

		private void LoadAffiliatedCharacter(Transform characterFrame, CharacterData data)
		{
			CharacterConfig affiliatedCharacter = data.character;
			characterFrame.RemoveChildren();
			// The callback runs once the bundle is loaded. Each callback signals the runner and
			// sets the name label, so with several characters the label shows whichever one loads
			// last.
			characterFactory.LoadBundleAndCreateCharacter(affiliatedCharacter, data.clothesConfigs, data.colorConfigs, delegate(CharacterView character)
			{
				// Passing false keeps the model's local transform relative to the frame instead of
				// preserving its world position.
				character.transform.SetParent(characterFrame, false);
				character.SetUILayer(7);
				animationRunner.Signal();
				characterNameText.text = localization[affiliatedCharacter.characterName];
			});
		}

		/// <summary>
		/// Maps a view's position and the total view count to an animation name.
		/// </summary>
		private delegate string AnimationNameMethod(int index, int total);
	}
}
