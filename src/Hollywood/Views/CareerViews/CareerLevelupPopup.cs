/*
 * Fills a level-up popup from a CareerViewModel, which must be set through Init(CareerViewModel)
 * before Show is called, then loads a character into a frame and plays its LevelUp animation. Show
 * writes texts, sprites and rewards and starts the character load. ShowComplete fires the popup's
 * own animator trigger and sound. The character animation is gated by a SemaphoreTask that the
 * load callback and ShowComplete both signal. Hide plays the reward fly-out and notifies the
 * tutorial helper when it is active, and a checkpoint decides whether the extra info panel
 * appears.
 */
namespace Hollywood.Views.CareerViews
{
    using FenbeVex.Audio;
    using FenbeVex.CheckpointSystem;
    using FenbeVex.Configs;
    using FenbeVex.Controller;
    using FenbeVex.Core.Tasks;
    using FenbeVex.Core.UI;
    using FenbeVex.Game.Characters;
    using FenbeVex.Game.CareerSystem;
    using FenbeVex.Game.GameResourceSystem.Configs;
    using FenbeVex.IoC;
    using FenbeVex.Localization;
    using FenbeVex.UI;
    using FenbeVex.UserResourceEngine.Models;
    using UnityEngine;
    using UnityEngine.UI;
    using FenbeVex.Utilities;

    public class CareerLevelupPopup : PopupView
    {
        /// <summary>
        /// Checkpoint key whose absence means the extra info panel has not been seen yet;
        /// InitInfoText reads it and writes it.
        /// </summary>
        private const string extraInfoCheckpointKey = "followerLevelUpInfoText";

        [SerializeField]
        private Hollywood.Views.Rewards.RewardsWidget rewardsWidget;
        [SerializeField]
        private Animator levelUpAnimator;
        [SerializeField]
        private Transform characterFrame;
        [SerializeField]
        private CharacterConfig characterConfig;
        [SerializeField]
        private StandardText careerNameRibbonText;
        [SerializeField]
        private StandardText levelDescriptionText;
        [SerializeField]
        private StandardText levelupText;
        [SerializeField]
        private StandardText nextLevelupText;
        [SerializeField]
        private StandardText pointsText;
        [SerializeField]
        private StandardText currentLevelText;
        [SerializeField]
        private StandardText nextLevelText;
        [SerializeField]
        private Image pointsIcon;
        [SerializeField]
        private Image careerIcon;
        [SerializeField]
        private Image nextMilestoneImage;
        [SerializeField]
        private Image currentMilestoneImage;
        [SerializeField]
        private ExtraInfoPanelView extraInfoView;

        /// <summary>
        /// Created anew by each Show; ShowComplete checks it for null because the popup can finish
        /// showing without Show having run.
        /// </summary>
        private SemaphoreTask animationRunner;

        /// <summary>
        /// Set only by Init(CareerViewModel); Show dereferences it with no null check.
        /// </summary>
        private CareerViewModel viewModel;
        [Inject]
        private ILocalizationManager localization;
        [Inject]
        private ICharacterFactory characterFactory;
        [Inject]
        private IGameResourceCollection gameResourcesConfig;
        [Inject]
        private ICheckpointModel checkpoints;
        [Inject]
        private ICommandExecutor commandExecutor;
        [Inject]
        private IWidgetManager widgetManager;
        [Inject]
        private AudioManager audioManager;
        [Inject]
        private Hollywood.Configs.Config config;
        [Inject]
        private ICareerTutorialHelper tutorialHelper;

        public override void Init()
        {
            base.Init();
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            // InitInfoText runs on every widget refresh, so the checkpoint lookup repeats each
            // time.
            InitInfoText();
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.UpdateWidgets();
            rewardsWidget.EditorUpdateWidgets();
            if (popupHeaderWidget != null)
            {
                // In the editor preview the header text is cleared, since the popup fills its own
                // texts from the view model.
                popupHeaderWidget.TextKey = string.Empty;
                popupHeaderWidget.Text = string.Empty;
            }
        }

        public void Show(int levelupAmount, int userLevel, GameResourceTransaction[] rewards)
        {
            rewardsWidget.Reset();
            // Level names are looked up by index. For userLevel 5, the old name comes from index 4
            // and the new one from index 5.
            levelupText.text = viewModel.GetFollowerLevelName(userLevel - 1);
            nextLevelupText.text = viewModel.GetFollowerLevelName(userLevel);
            careerNameRibbonText.TextKey = viewModel.CareerName;
            careerIcon.sprite = viewModel.CareerIcon;
            pointsText.text = string.Format("{0}", viewModel.FollowerPoints);
            pointsIcon.sprite = viewModel.FollowerPointsIcon;

            // The previous level is one below the current nonzero level. For a current level of 3,
            // the labels read 2 and 3 and the milestone sprites come from indexes 1 and 2.
            int before = viewModel.GetFollowerLevelNotZero() - 1;
            currentLevelText.text = before.ToString();
            int after = viewModel.GetFollowerLevelNotZero();
            nextLevelText.text = after.ToString();
            currentMilestoneImage.sprite = viewModel.GetMilestoneSprite(before - 1);
            nextMilestoneImage.sprite = viewModel.GetMilestoneSprite(after - 1);
            foreach (var reward in rewards)
            {
                // Transactions without a resource config are skipped instead of being shown as
                // empty rewards.
                if (reward.resource != null)
                {
                    rewardsWidget.AddReward(reward.Value, reward.resource, null, string.Empty, false);
                }
            }

            // Captured by the task below and assigned only in the load callback, so the task must
            // not run before that callback has fired.
            CharacterView characterView = null;
            // The count of 2 pairs with the two Signal calls, one in the character load callback
            // and one in ShowComplete. The LevelUp animation on the loaded character is tied to
            // both events.
            animationRunner = new SemaphoreTask(2, new Task(() =>
            {
                characterView.PlayAnimation("LevelUp");
            }));

            // Removes any character left from an earlier Show before a new one is loaded.
            characterFrame.RemoveChildren();
            characterFactory.LoadBundleAndCreateCharacter(characterConfig, (CharacterView character) =>
            {
                character.transform.SetParent(characterFrame, false);
                // Puts the character on layer 8 so it renders with the UI.
                CharacterUtility.SetUILayer(character, 8);
                characterView = character;
                animationRunner.Signal();
            });
        }

        protected override void ShowComplete()
        {
            base.ShowComplete();
            // Null when no Show has run before the popup completes showing.
            if (animationRunner != null)
            {
                animationRunner.Signal();
            }
            levelUpAnimator.SetTrigger("LevelUp");
            audioManager.PlaySound(audioManager.Config.xpLevelUp, false);
        }

        public override void Hide()
        {
            // Rewards added in Show are animated out on every hide, before base.Hide runs.
            rewardsWidget.AnimateResourceReward();
            if (tutorialHelper.IsActive())
            {
                tutorialHelper.OnLevelUpHide();
            }
            base.Hide();
        }

        internal void Init(CareerViewModel careerViewModel)
        {
            viewModel = careerViewModel;
        }

        public void InitInfoText()
        {
            CheckpointVO item;
            checkpoints.Get(extraInfoCheckpointKey, out item);
            // The panel is visible only while the checkpoint is missing.
            extraInfoView.gameObject.SetActive(item == null);
            // Writing the checkpoint marks the panel as seen, so later refreshes hide it. The
            // Application.isPlaying check keeps editor previews from executing the command.
            if (item == null && Application.isPlaying)
            {
                commandExecutor.Execute(new UpdateCheckpointCommand(extraInfoCheckpointKey, 0), null);
            }
        }
    }
}
