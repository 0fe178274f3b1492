/*
 * Shows a level-up popup with the level just left and the level reached, a rewards widget and a
 * character loaded into a frame. Show fills the widget with resource, location and clothing
 * rewards and builds a runner that two signals feed for the character's LevelUp animation: one
 * from the character load callback and one from ShowComplete. UpdateWidgets also shows an extra
 * info panel and records a checkpoint the first time it is missing in play mode. Hide starts the
 * reward animation before closing.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.CheckpointSystem;
using Hollywood.Configs;
using Hollywood.Views.Rewards;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Characters;
using FenbeVex.Core.UI;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.Enums;
using FenbeVex.Core.Tasks;
using FenbeVex.Audio;

namespace Hollywood.Views.XP
{
    public class XPLevelupPopup : PopupView
    {
        [SerializeField]
        private RewardsWidget rewardsWidget;
        [SerializeField]
        private Animator levelUpAnimator;
        [SerializeField]
        private StandardText levelupText;
        [SerializeField]
        private StandardText nextLevelupText;
        [SerializeField]
        private Transform extraInfoPanelPlaceHolder;
        [SerializeField]
        private Transform characterFrame;
        [SerializeField]
        private CharacterConfig characterConfig;

        private ExtraInfoPanelView extraInfoView;

        /// <summary>
        /// Created anew in each Show call and null until then, which is why ShowComplete checks it.
        /// </summary>
        private SemaphoreTask animationRunner;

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
        private Config config;

        private const string extraInfoCheckpointKey = "xpLevelUpInfoText";

        public override void Init()
        {
            base.Init();
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            InitInfoText();
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();

            base.UpdateWidgets();

            rewardsWidget.EditorUpdateWidgets();

            //Remove default text :/
            if (popupHeaderWidget != null) {
                // Both the key and the text are cleared so the header shows nothing in the editor
                // preview.
                popupHeaderWidget.TextKey = string.Empty;
                popupHeaderWidget.Text = string.Empty;
            }
          
            GameResourceConfig furnitureConfig = config.GameResources.GetGameResource(GameResourceEnum.Furniture);
            // Editor preview only: adds sample furniture and clothes entries with amount 0, read
            // from config rather than the injected resource collection.
            rewardsWidget.AddReward(0, furnitureConfig, null, localization["unlocked.newfurniture"]);

            GameResourceConfig clothingConfig = config.GameResources.GetGameResource(GameResourceEnum.Clothes);
            rewardsWidget.AddReward(0, clothingConfig, null, localization["unlocked.newclothes"]);
        }

        public void Show(int levelupAmount, int userXpLevel, GameResourceTransaction[] rewards, LocationStateChange[] locationStateChanges, IList<ClothesConfig> newClothes)
        {
            rewardsWidget.Reset();

            // Shows the level left and the level reached, e.g. userXpLevel 5 gives "4" and "5".
            levelupText.text = (userXpLevel - 1).ToString();
            nextLevelupText.text = userXpLevel.ToString();
 
            foreach (GameResourceTransaction reward in rewards)
            {
                // Transactions without a resource are skipped.
                if (reward.resource != null)
                    rewardsWidget.AddReward(reward.Value, reward.resource);
            }

            foreach (LocationStateChange change in locationStateChanges)
            {
                if (change.config == null)
                    continue;

            	// Each location change gets its own new resource config tagged as Location with
            	// the location icon, added with amount 1 and the localized state message.
            	GameResourceConfig gameResource = ScriptableObject.CreateInstance<GameResourceConfig>();
                gameResource.sprite = change.config.iconSprite;
                gameResource.id = (int)GameResourceEnum.Location;
                rewardsWidget.AddReward(1, gameResource, change.config.iconSprite, localization.Get(change.state.message));
            }

            GameResourceConfig clothingConfig = gameResourcesConfig.GetGameResource(GameResourceEnum.Clothes);
            // All new clothes become one entry, e.g. three items give one reward of 3, while an
            // empty list adds nothing.
            if (newClothes.Count > 0)
                rewardsWidget.AddReward(newClothes.Count, clothingConfig, null, localization["unlocked.newclothes"]);

            CharacterView characterView = null;

            // The lambda captures characterView, which is still null here and is assigned in the
            // load callback just before that callback signals; the count of 2 matches that signal
            // and the one in ShowComplete.
            animationRunner = new SemaphoreTask(2, new Task(() => {
                characterView.PlayAnimation("LevelUp");
            }));

            // Clears any character from an earlier showing so only the newly loaded one stays in
            // the frame.
            characterFrame.RemoveChildren();
            characterFactory.LoadBundleAndCreateCharacter(characterConfig, (CharacterView character) =>
            {
                character.transform.SetParent(characterFrame, false);
                character.SetUILayer(8);

                characterView = character;
                animationRunner.Signal();
            });
        }

        protected override void ShowComplete()
        {
            base.ShowComplete();

            // Stays null if ShowComplete runs without a prior Show.
            if (animationRunner != null)
                animationRunner.Signal();

            levelUpAnimator.SetTrigger("LevelUp");

            audioManager.PlaySound(audioManager.Config.xpLevelUp, false);
        }

        public override void Hide()
        {
            rewardsWidget.AnimateResourceReward();
            base.Hide();
        }

        private Sprite MaxEnergySprite
        {
            get
            {
                GameResourceConfig gameResource = gameResourcesConfig.GetGameResource(GameResourceType.Energy);
                return gameResource.sprite;
            }
        }

        public void InitInfoText()
        {   
            // Called from UpdateWidgets, so every update shows the panel again under the
            // placeholder.
            extraInfoView = widgetManager.Show<ExtraInfoPanelView>(extraInfoPanelPlaceHolder, true, true);
            extraInfoView.UpdateText("xplevelupview.extra.title", "xplevelupview.extra.info");

            CheckpointVO extraInfoCheckpoint;
            // A missing checkpoint leaves extraInfoCheckpoint null, meaning this info has not been
            // recorded yet.
            checkpoints.Get(extraInfoCheckpointKey, out extraInfoCheckpoint);

            extraInfoView.gameObject.SetActive(true);

            // The checkpoint is written with value 0 only in play mode, so editor previews leave
            // the stored state unchanged.
            if (extraInfoCheckpoint == null && Application.isPlaying)
                commandExecutor.Execute(new UpdateCheckpointCommand(extraInfoCheckpointKey, 0));
        }
    }
}
