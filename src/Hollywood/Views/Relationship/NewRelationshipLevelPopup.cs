/*
 * Level-up popup for a character relationship. Everything is read from model, which must be
 * assigned before SetData, since SetData ignores its arguments. SetData loads the character model
 * asynchronously into a frame, fills the level texts, resets the points slider and decides on the
 * decoration hint, while UpdateWidgets rebuilds the rewards widget. ShowComplete starts the
 * level-up animator, the sound and the character animation, and animates the slider to the model's
 * points. Hide first animates the reward resources.
 */
using Hollywood.Configs;
using Hollywood.Views.Rewards;
using Hollywood.Views.UI;
using FenbeVex.Audio;
using FenbeVex.Configs;
using FenbeVex.Core.Tasks;
using FenbeVex.Core.Utilities;
using FenbeVex.Enums;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class NewRelationshipLevelPopup : PopupView, IRelationshipLevelUpPopup
    {
        /// <summary>
        /// Write-only from outside; the getter is private, and all the Init methods dereference it.
        /// </summary>
        public NewRelationshipLevelPopupModel model { private get; set; }
        public FenbeVex.Core.UI.IRewardsWidget RewardsWidget { get { return rewardsWidget; } }

        [SerializeField, Header("Progress")] Slider pointsSlider;
        [SerializeField] StandardText pointsText;
        [SerializeField] RectTransform sliderPanel;
        [SerializeField] Animator levelUpAnimator;
        [SerializeField] StandardText levelupText;
        [SerializeField] StandardText nextLevelupText;
        [SerializeField, Header("Rewards")] Transform rewardsWidgetPanel;
        [SerializeField, Header("Character")] StandardText characterName;
        [SerializeField] Transform characterFrame;
        [SerializeField, Header("Extra Info")] Transform extraInfoPanelPlaceHolder;
        [SerializeField] ExtraInfoPanelView extraInfo;

        protected Hollywood.Views.Rewards.RewardsWidget rewardsWidget;
        private AnimatedSliderText animatedSliderText;
        private SemaphoreTask animationRunner;

        [Inject] FenbeVex.QuestEngine.Models.IQuestsModel quests;
        [Inject] GameConfig gameConfig;
        [Inject] AudioManager audioManager;
        [Inject] ICharacterFactory characterFactory;
        [Inject] ILocalizationManager localization;
        [Inject] FenbeVex.Core.UI.IWidgetManager widgetManager;
        [Inject] Config config;

        public override void Init()
        {
            base.Init();
        }

        public void SetData(CharacterConfig character, int relationshipLeveledUpAmount)
        {
            InitCharacter();
            InitProgress();
            InitExtraInfo();
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            if (extraInfoPanelPlaceHolder != null)
            {
                // UpdateWidgets keeps the hint hidden; InitExtraInfo is what turns it on.
                extraInfoPanelPlaceHolder.gameObject.SetActive(false);
            }

            if (rewardsWidgetPanel != null)
            {
                rewardsWidgetPanel.RemoveChildren();
                // The panel is cleared first so only one rewards widget exists; Hide and
                // EditorUpdateWidgets rely on this field being set.
                rewardsWidget = widgetManager.Show<RewardsWidget>(rewardsWidgetPanel);
            }
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();

            // Editor preview data: two entries of 5 with no resource, plus unlocked-furniture and
            // unlocked-clothes entries with amount 0.
            rewardsWidget.AddReward(5, null);
            rewardsWidget.AddReward(5, null);

            GameResourceConfig furnitureResource = config.GameResources.GetGameResource(GameResourceEnum.Furniture);
            rewardsWidget.AddReward(0, furnitureResource, message: localization["unlocked.newfurniture"]);

            GameResourceConfig clothesResource = config.GameResources.GetGameResource(GameResourceEnum.Clothes);
            rewardsWidget.AddReward(0, clothesResource, message: localization["unlocked.newclothes"]);
        }

        protected override void UpdateHeaderWidget()
        {
            AddHeader<PopupHeader3Widget>();
        }

        private void InitProgress()
        {
            // The left text shows the previous level and the right text the new one; for
            // model.level 5 they read "4" and "5".
            levelupText.text = (model.level - 1).ToString();

            // New romance characters are capped by gameConfig.romanceLevelCap, the rest by
            // GetRelationshipLevelCap; with a cap of 10, level 10 shows "MAX" and hides the slider
            // panel.
            var isMaxLevel = (model.level >= gameConfig.romanceLevelCap && model.character.IsNewRomanceCharacter)
                || (model.level >= GameConfigHelper.GetRelationshipLevelCap(gameConfig, model.character)
                && !model.character.IsNewRomanceCharacter);

            if (isMaxLevel)
            {
                nextLevelupText.text = "MAX";
                sliderPanel.gameObject.SetActive(false);
            }
            else
            {
                nextLevelupText.text = model.level.ToString();
                sliderPanel.gameObject.SetActive(true);
            }

            if (popupHeaderWidget != null)
            {
                popupHeaderWidget.Title = model.level.ToString();
            }

            // Created with new rather than by the container, so Inject is called by hand; the
            // slider sits at 0 without animation until ShowComplete.
            animatedSliderText = new AnimatedSliderText(pointsSlider, pointsText);
            animatedSliderText.Inject();
            animatedSliderText.SetProgress(0, 0, false);
        }

        private void InitCharacter()
        {
            characterFrame.RemoveChildren();

            characterName.TextKey = localization.Get(model.character.characterName);

            CharacterView characterView = null;
            // The task captures characterView, which stays null until the load callback assigns
            // it; Signal is called from that callback and from ShowComplete, matching the count of
            // 2.
            animationRunner = new SemaphoreTask(2, new Task(() => characterView.PlayAnimation("LevelUp")));

            characterFactory.LoadBundleAndCreateCharacter(model.character, character =>
            {
                character.transform.SetParent(characterFrame, false);
                character.SetUILayer(8);
                characterView = character;

                animationRunner.Signal();
            });
        }

        private void InitExtraInfo()
        {
            if (extraInfoPanelPlaceHolder != null)
            {
                var decoTutorialQuestConifg = gameConfig.decoTuotialQuest;
                var decoTutorialQuestDone = quests.isQuestCollected(decoTutorialQuestConifg);

                var anyItemUnlocked = model.unlockedImageItems.Count > 0;

                // The hint appears only while the deco tutorial quest is uncollected and at least
                // one image item was unlocked; otherwise the placeholder is hidden.
                if (!decoTutorialQuestDone && anyItemUnlocked)
                {
                    extraInfo.UpdateText("relationshiplevelupview.extra.title_deco", "relationshiplevelupview.extra.info");
                    extraInfoPanelPlaceHolder.gameObject.SetActive(true);
                }
                else
                {
                    extraInfoPanelPlaceHolder.gameObject.SetActive(false);
                }
            }
        }

        protected override void ShowComplete()
        {
            base.ShowComplete();

            animationRunner.Signal();
            levelUpAnimator.SetTrigger("LevelUp");
            audioManager.PlaySound(audioManager.Config.xpLevelUp);
            int high;
            int low;
            // GetPoints writes low and high, which become the slider's animated target.
            model.GetPoints(out low, out high);

            animatedSliderText.SetProgress(low, high, true);
        }

        public override void Hide()
        {
            // rewardsWidget is only assigned in UpdateWidgets, and only when rewardsWidgetPanel is
            // set.
            rewardsWidget.AnimateResourceReward();
            base.Hide();
        }
    }
}
