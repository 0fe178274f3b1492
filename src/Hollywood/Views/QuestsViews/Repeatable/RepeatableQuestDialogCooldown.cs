/*
 * Cooldown popup for a repeatable quest that shows the time left and the diamond price to skip it.
 * Setting Quest fills the header key, the message, the timer text and the skip price for the
 * current seconds left. Update refreshes the timer text and header key each frame and hides the
 * popup once no time remains, so Quest must be set before the first Update. The skip button hides
 * the popup, checks a SkipQuestTimerCommand for resource errors, and either shows the
 * out-of-resource popup for diamonds or skips the quest timer.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


using FenbeVex.Core.UI;
using FenbeVex.UI;
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;

using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Controller.Commands;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.UI;
using FenbeVex.Localization;

namespace Hollywood.Views.QuestsViews.Repeatable
{
    public class RepeatableQuestDialogCooldown : PopupView
    {
        [SerializeField]
        private StandardText messageText;
        [SerializeField]
        private StandardText availableInText;
        [SerializeField]
        private ButtonWithPrice skipButton;

        [Inject]
        FenbeVex.Configs.GameConfig gameConfig;
        [Inject]
        private IGameResourceCollection gameResourcesConfig;

        [Inject]
        private PopUpManager popupManager;
        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private ILocalizationManager localization;



        private QuestModel quest;

        
        
        public override void Uninit()
        {
            base.Uninit();
        }

        public QuestModel Quest
        {
            set
            {
                this.quest = value;

                this.popupHeaderWidget.TextKey = "questtimerskippopup.title";
                this.messageText.text = this.localization.Get(value.config.questEventStartPopupText);
                
                this.updateTimer();

                // Cost to skip
                int price = gameConfig.GetTimeSkipPrice(quest.SecondsLeft(timeProvider));
                // Only the diamond sprite is taken from here; the amount comes from GameConfig.
                GameResourceConfig resource = gameResourcesConfig.GetGameResource(GameResourceEnum.Diamonds);

                // The price is computed once, on assignment, and is not refreshed as the time runs
                // down.
                this.skipButton.amount = price;
                this.skipButton.resourceSprite = resource.sprite;
            }
        }

        
        private void Update()
        {
            this.updateTimer();

            // Set again every frame, so the header keeps this key even if something else changes
            // it.
            this.popupHeaderWidget.TextKey = "questtimerskippopup.title";

            if (this.quest.SecondsLeft(timeProvider) <= 0)
            {
                this.Hide();
            }
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            this.skipButton.textKey = "questtimerskippopup.continuebutton";
            this.skipButton.AddListener(this.OnSkipButtonHandler);
        }

        private void updateTimer()
        {
            if (quest != null)
            {
                // For example, 3725 s shows as "01 hours 02 min 05 sec". TimeSpan.Hours leaves out
                // whole days, so 90000 s shows as "01 hours 00 min 00 sec".
                var ts = TimeSpan.FromSeconds((double)quest.SecondsLeft(timeProvider));

                var result = string.Format("{0:D2} hours {1:D2} min {2:D2} sec",
                                        ts.Hours,
                                        ts.Minutes,
                                        ts.Seconds
                                        );

                this.availableInText.text = "Available in: " + result;
            }
        }

        private void OnSkipButtonHandler()
        {
            // The popup closes before the outcome is known; a shortage opens a separate popup.
            this.Hide();

            SkipQuestTimerCommand command = new SkipQuestTimerCommand(quest);
            command.Inject();

            // Any ResourceError on the command means the player cannot pay, so the quest is not
            // skipped.
            var list = command.ExecutionErrors.FindAll(x => x is ResourceError);
            if (list.Count() > 0)
            {
                var popup = popupManager.Show<OutOfResourcePopup>(null, true, true, false);

                popup.InitView(GameResourceEnum.Diamonds);
            }
            else
            {
                quest.SkipQuestTimer();
            }
        }

        protected override void OnDestroy()
        {
            this.skipButton.RemoveAllListeners();
        }
    }
}
