using System;


using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


using FenbeVex.UI;
using FenbeVex.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Core.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Controller.Commands;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.UI;

namespace Hollywood.Views.QuestsViews
{
    public class QuestTimerSkipPopup : PopupView
    {
        [SerializeField]
        private UnityEngine.UI.Button cancelButton;
        [SerializeField]
        protected Transform buttonsPanel;

        [SerializeField]
        private FenbeVex.UI.StandardText questTimerText;

        [Inject]
        FenbeVex.Configs.GameConfig gameConfig;
        [Inject]
        private FenbeVex.Game.GameResourceSystem.Configs.IGameResourceCollection gameResourcesConfig;

        [Inject] private PopUpManager popupManager;
        [Inject] private FenbeVex.Core.UI.IWidgetManager widgetManager;

        [Inject]
        private Timer timer;
        [Inject]
        private FenbeVex.Utilities.ITimeProvider timeProvider;

        protected ButtonWithPrice skipButtonWidget;


		private QuestModel quest;

        /// <summary>
        /// Subscribes to the per-second tick, so each call adds another handler, and OnDestroy
        /// removes only one of them.
        /// </summary>
        public void SetData(QuestModel model)
		{
			quest = model;

            timeProvider.OnSecondUpdate += UpdateView;

            // The header key is set only when headerText is present.
            if (this.headerText != null)
            {
                this.headerText.TextKey = "questtimerskippopup.title";
            }

            // skipButtonWidget is created in UpdateWidgets, so that must have run before SetData.
            this.skipButtonWidget.textKey = "questtimerskippopup.continuebutton";

            timer.Init(questTimerText, FenbeVex.Utilities.Extension.EmptyFunction, string.Empty);

            // The price is read once here from the remaining seconds, and UpdateView recomputes it
            // on every tick while time remains.
            int price = gameConfig.GetTimeSkipPrice(quest.SecondsLeft(timeProvider));
            GameResourceConfig resource = gameResourcesConfig.GetGameResource(GameResourceEnum.Diamonds);

            this.skipButtonWidget.amount = price;
            this.skipButtonWidget.resourceSprite = resource.sprite;

            // A quest with no time left only stops the timer, and the next tick hides the popup.
            if (quest.SecondsLeft(timeProvider) > 0)
            {
                timer.StartTimer(quest.SecondsLeft(timeProvider));
            }
            else
            {
                timer.StopTimer();
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            timeProvider.OnSecondUpdate -= UpdateView;

            if (timer != null)
            {
                timer.Uninit();
            }

        }
        /// <summary>
        /// Stops listening before hiding once the wait has ended, so Hide is not called again on
        /// later ticks.
        /// </summary>
        private void UpdateView(float x)
        {
            if (quest != null)
            {
                if (quest.SecondsLeft(timeProvider) <= 0)
                {
                    timeProvider.OnSecondUpdate -= UpdateView;

                    Hide();
                }
                else
                {
                    int price = gameConfig.GetTimeSkipPrice(quest.SecondsLeft(timeProvider));

                    this.skipButtonWidget.amount = price;
                }
            }
        }

        #region IView

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            // Each call adds another cancel listener and replaces the skip button inside
            // buttonsPanel.
            cancelButton.onClick.AddListener(CancelClickHandler);
            buttonsPanel.RemoveChildren();
            this.skipButtonWidget = widgetManager.Show<ButtonWithPrice>(buttonsPanel);
            this.skipButtonWidget.AddListener(this.ContinueClickHandler);
        }

        public override void EditorUpdateWidgets()
        {
            base.EditorUpdateWidgets();
            this.UpdateWidgets();
        }

        #endregion

        /// <summary>
        /// The popup hides first, and a ResourceError from the command opens the out-of-diamonds
        /// popup in place of skipping.
        /// </summary>
        private void ContinueClickHandler()
        {
            this.Hide();

            var command = new SkipQuestTimerCommand(quest);
            command.Inject();

            var list = command.ExecutionErrors.FindAll(x=>x is ResourceError);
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

        /// <summary>
        /// OnClick behaves exactly like pressing the continue button.
        /// </summary>
        public override void OnClick()
        {
            base.OnClick();
            ContinueClickHandler();
        }

        private void CancelClickHandler()
        {
            this.Hide();
        }
    }
}
