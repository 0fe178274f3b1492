/*
 * Shows the start popup for a quest. Assigning myQuest fills in the title, start text, start
 * buttons, rewards and themed backgrounds from the quest's config. One start button is created for
 * each Active-state resource condition, or a single unconditioned button when there are none, and
 * each enabled button reports back through QuestActiveButtonClick. That handler either diverts to
 * an out-of-energy popup, or records the outcome in startQuestEvent, attachableCharacters and
 * questConditionGameResource and then hides the popup, so those properties hold the result once
 * the popup has closed.
 */
using Assets.Hollywood.Views;
using Hollywood.Views.Rewards;
using Hollywood.Views.UI;
using FenbeVex.Audio;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.GameResourceSystem;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.RewadsSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Game.CheckpointSystem;
using System;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews
{
    public class QuestActivatePopup : PopupView, IQuestActivatePopup
    {
        [SerializeField] private StandardText messageText;

        [SerializeField] private Transform buttonsPanel;

        [SerializeField] private Image affiliatedCharacterImage;
        [SerializeField] private Transform affiliatedCharacterPanel;

        [SerializeField] private Transform timePanel;
        [SerializeField] private StandardText timeText;

        [SerializeField] private Transform characterFrame; 

        // Colors
        [Header("Background")]
        [SerializeField] protected Image headerBackgroundImage;
        [SerializeField] protected Image backgroundImage;
        [SerializeField] protected Sprite relationshipHeaderSprite;
        [SerializeField] protected Sprite relationshipBackgroundSprite;
        [SerializeField] protected Sprite romanceHeaderSprite;
        [SerializeField] protected Sprite romanceBackgroundSprite;

        // Rewards
        [Header("Rewards")]
        [SerializeField] private RewardsWidget rewardsWidget;
        [SerializeField] private Transform coopRewardsParent;
        [SerializeField] private RewardsWidget coopRewardsWidget;
        [SerializeField] private StandardText coopMultiplierText;
        [SerializeField] private Transform coopFriendsRewardsParent;
        [SerializeField] private RewardsWidget coopFriendsRewardsWidget;

        // Scripts
        [Inject] private IWidgetManager widgetManager;
        [Inject] private IGameResourceModel resModel;
        [Inject] private IGameResourceCollection allGameResources;
        [Inject] private GameConfig gameConfig;
        [Inject] private IRandomGenerator random;
        [Inject] private RewardsSystemUtils rewardUtils;
        [Inject] private ViewUtil viewUtil;
        [Inject] private IResourceUtils resUtils;
        [Inject] private ILocalizationManager localization;
        [Inject] private ICharacterCollectionConfig characters;
        [Inject] private ILogger logger;

        // Other
        QuestModel quest;
        /// <summary>
        /// Refers to the most recently created start button. With several resource conditions this
        /// is the last one, and it is the button OnClick forwards to.
        /// </summary>
        public QuestActiveButtonView mainButton { get; private set; }
        public QuestConditionGameResource questConditionGameResource { get; private set; }
        public bool attachableCharacters { get; private set; }

        /// <summary>
        /// Becomes true only when a start-button click passes the resource check; the out-of-energy
        /// path leaves it unchanged.
        /// </summary>
        public bool startQuestEvent { get; private set; }
    

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            buttonsPanel.RemoveChildren();
        }

        protected override void UpdateNextButtonWidget()
        {
            AddNextButton<PopupNextButton2Widget>();
        }

        QuestModel myQuestP;
        public QuestModel myQuest
        {
            get { return myQuestP; }

            set
            {
                myQuestP = value;

                // Old buttons must be removed before SetResourceConditions adds the new set,
                // otherwise buttons from the previous quest would stay in the panel.
                buttonsPanel.RemoveChildren();

                // quest is assigned before SetResourceConditions and SetRewards run, since both of
                // them read it.
                quest = value;
                var config = value.config;

                if(headerText != null)
                    headerText.TextKey = localization.Get(config.title);

                messageText.text = localization.Get(config.questEventStartPopupText);
                
                SetResourceConditions();

                SetRewards(quest);

                // Reset the colors if the Quest is gender specific.
                if(value.config.isGenderSpecific)
                {
                    // A gender-specific quest takes the romance theme even when its type is
                    // Relationship. Any sprite or image left unassigned is skipped. Quests that
                    // match neither branch keep whatever sprites the images already hold,
                    // including ones set for an earlier quest.
                    if(romanceBackgroundSprite != null && backgroundImage != null)
                        backgroundImage.sprite = romanceBackgroundSprite;

                    if(romanceHeaderSprite != null && headerBackgroundImage != null)
                        headerBackgroundImage.sprite = romanceHeaderSprite;
                }
                else if(value.config.type == QuestTypeEnum.Relationship)
                {
                    if(relationshipBackgroundSprite != null && backgroundImage != null)
                        backgroundImage.sprite = relationshipBackgroundSprite;

                    if(relationshipHeaderSprite != null && headerBackgroundImage != null)
                        headerBackgroundImage.sprite = relationshipHeaderSprite;
                }
            }
        }
        private void SetResourceConditions()
        {
            // timeAmount stays empty when the quest hides its progress bar, and an empty string
            // makes ActiveTime hide the time display. Otherwise it holds eventDuration in the
            // short time format.
            string timeAmount = string.Empty;
            if(!quest.config.notShowQuestProgressBar)
                timeAmount = TimeUtilities.GetShortTimeFormat(myQuestP.config.eventDuration);

            // The default button label depends on the current attachableCharacters value.
            // Individual conditions can override it with their own buttonName.
            var conditionGameText = attachableCharacters ? localization.Get("questactivatepopup.choosecharacter") : localization.Get("questactivatepopup.startquest");
            
            int count = 0;
            var resourceConditions = quest.config.GetResourceConditionsForState(QuestStateEnum.Active);
            foreach(var conditionResourceGame in resourceConditions)
            {
                // Each condition gets a fresh button, so a quest with two Active-state conditions
                // shows two start buttons in buttonsPanel.
                mainButton = widgetManager.Show<QuestActiveButtonView>(buttonsPanel, false, false, false, false);

                // Time
                ActiveTime(timeAmount != string.Empty, timeAmount);
                
                //Button name.
                var textName = conditionGameText;
                // A non-empty buttonName replaces the default label. buttonName must not be null
                // here, because Equals is called on it.
                if(!conditionResourceGame.buttonName.Equals(string.Empty))
                    textName = conditionResourceGame.buttonName;

                mainButton.SetButtonText(textName);
                mainButton.attachableCharacters = attachableCharacters;
                mainButton.questConditionGameResource = conditionResourceGame;

                //Button information.
                var transaction = new GameResourceTransaction() { minValue = conditionResourceGame.amount, resource = conditionResourceGame.resource };
                var requiredResourceView = resUtils.GetRequiredResourceViewData(new[] { transaction });

                // Stays true unless some entry reports userHas as false; the loop stops at the
                // first missing resource.
                bool hasResources = true;
                foreach(var view in requiredResourceView)
                {
                    if(!view.userHas)
                    {
                        hasResources = false;
                        break;
                    }
                }

                mainButton.SetData(requiredResourceView);

                // Only affordable buttons get the click callback. An unaffordable button is made
                // non-interactable and relabelled with the lacking resource's localized name,
                // replacing the label set above.
                if(hasResources)
                {
                    mainButton.onClickAction += QuestActiveButtonClick;
                }
                else
                {
                    mainButton.ActivateButton = false;
                    mainButton.SetButtonText("You need more " + localization.Get(conditionResourceGame.resource.name) + "!");
                }

                count++;
            }

            // When there are no Active-state conditions, a single button with empty requirement
            // data is added. Its condition is never assigned here, so a click on it skips the
            // resource check in QuestActiveButtonClick.
            if(count == 0)
            {
                mainButton = widgetManager.Show<QuestActiveButtonView>(buttonsPanel, false, false, false, false);
                mainButton.SetData(new RequiredResourceViewData[] {});

                mainButton.attachableCharacters = attachableCharacters;

                // Time
                ActiveTime(timeAmount != string.Empty, timeAmount);

                mainButton.SetButtonText(conditionGameText);
                mainButton.onClickAction += QuestActiveButtonClick;
            }
        }

        /// <summary>
        /// The time panel and the time text are both optional references; whichever is assigned is
        /// shown or hidden with the same flag.
        /// </summary>
        private void ActiveTime(bool active, string timeAmount)
        {
            if(timePanel != null)
                timePanel.gameObject.SetActive(active);
            if(timeText != null)
            {
                timeText.gameObject.SetActive(active);
                timeText.text = timeAmount;
            }
        }

        private void QuestActiveButtonClick(bool attachableCharacters, QuestConditionGameResource questConditionGameResource)
        {
            // The balance is checked again at click time. A null condition or an amount of 0 skips
            // the check. For example, an amount of 10 with a current value of 7 takes the
            // out-of-energy path.
            if(questConditionGameResource != null && questConditionGameResource.amount != 0)
            {
                int requiredAmount = questConditionGameResource.amount;
                var resource = questConditionGameResource.resource;

                int transacrionValue = resUtils.GetValue(resource, false);
                if(transacrionValue < requiredAmount)
                {
                    logger.Log("Running out of energy: " + resUtils.ToEnergyInfoString());

                    // The custom popup is used only when the quest config provides both the custom
                    // popup and its values. Otherwise the generic out-of-energy popup for the
                    // lacking resource is shown.
                    if(quest.config.customOutOfEnergyPopUp != null && quest.config.customOutOfEnergyPopUpValues != null)
                    {
                        viewUtil.ShowCustomOutOfEnergyPopup(quest);
                    }
                    else
                    {
                        viewUtil.ShowOutOfEnergyPopup(questConditionGameResource.resource);
                    }
                    // The start popup closes on this path too, but the method returns before
                    // startQuestEvent is set.
                    Hide();
                    
                    return;
                }
            }

            startQuestEvent = true;
            
            // The click arguments are stored rather than this popup's own field values, so the
            // outcome reflects the button that was pressed.
            this.attachableCharacters = attachableCharacters;
            this.questConditionGameResource = questConditionGameResource;

            Hide();
        }

        private void SetRewards(QuestModel quest)
        {
            // Only one reward layout is visible: the regular widget for non-coop quests, or the
            // coop player and friends panels for coop quests.
            bool coop = quest.config.isCoop;
            rewardsWidget.gameObject.SetActive(!coop);
            coopRewardsParent.gameObject.SetActive(coop);
            coopRewardsWidget.gameObject.SetActive(coop);
            coopFriendsRewardsParent.gameObject.SetActive(coop);

            if(coop)
            {
                UpdateCoopRewards(quest);
                return;
            }

            UpdateRewards(quest);
        }

        private void UpdateRewards(QuestModel quest)
        {
            rewardsWidget.Reset();

            // The regular widget is hidden again when the computed reward list adds no entries.
            var rewards = quest.config.GetRewards(true, 1f, allGameResources, gameConfig, resUtils, rewardUtils, resModel, random, quest.GetAttachedCharacter(characters));
            foreach(var transaction in rewards)
                rewardsWidget.AddReward(transaction.Value, transaction.resource, null, string.Empty, true);

            rewardsWidget.gameObject.SetActive(rewardsWidget.RewardsCount > 0);
        }

        private void UpdateCoopRewards(QuestModel quest)
        {
            var rewards = quest.config.GetRewards(true, 1f, allGameResources, gameConfig, resUtils, rewardUtils, resModel, random, quest.GetAttachedCharacter(characters));
            // Player and friend bonus rewards both come from the same base rewards and the game's
            // coop settings, and the multiplier label is taken from the view model.
            QuestBonusRewardModel model = new QuestBonusRewardModel(rewards, quest.config, gameConfig.coopQuests);
            QuestBonusRewardViewModel coopViewModel = new QuestBonusRewardViewModel(model); 

            coopMultiplierText.TextKey = coopViewModel.GetPlayerBonus();

            coopRewardsWidget.Reset();
            foreach(var transaction in model.GetPlayerBonusRewards())
            {
                var widget = coopRewardsWidget.AddReward(transaction.Value, transaction.resource, null, string.Empty, true);
                // Player bonus amounts are tinted with the configured bonus color.
                widget.ValueColor = gameConfig.rewardsWidgetBonusColor;
            }

            // Only the player bonus panel is hidden when it is empty; the friends panel keeps the
            // active state set in SetRewards.
            coopRewardsParent.gameObject.SetActive(coopRewardsWidget.RewardsCount > 0);

            coopFriendsRewardsWidget.Reset();
            foreach(var transaction in model.GetFriendBonusRewards())
            {
                coopFriendsRewardsWidget.AddReward(transaction.Value, transaction.resource, null, string.Empty, true);
            }
        }

        public override void OnClick()
        {
            // Forwards to mainButton, the last start button created. If that button's condition
            // was unaffordable, nothing is subscribed to its event.
            mainButton.OnClick();
        }
    }
}
