/*
 * Handles the pin while its timer runs, driving the view's countdown and skip price from timer
 * ticks. It moves on when the timer completes, when a confirmed skip succeeds, or when the time
 * had already run out on entry. Handlers on the timer and the view are attached in Enter and
 * detached in Exit.
 */
using Hollywood.Views;
using Hollywood.Views.FarmViews;
using FenbeVex.Game.CommonUI;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.Enums;
using Hollywood.Configs;
using Assets.Hollywood.Views;

namespace FenbeVex.FarmSystem
{
    public class FarmPinFarmingState : Injectable, IState, IController, IFarmPinState
    {
        [Inject]
        private ISimpleTimer timer;
            
        [Inject]
        private ITimeProvider timeProvider;
            
        [Inject]
        private ITimeFormatter timeFormatter;
        
        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private PopUpManager popUpManager;
        
        [Inject]
        private ViewUtil viewUtil;
        
        [Inject]
        private Config config;
        
        [Inject]
        private Assets.FenbeVex.Game.GameResourceSystem.Utils.IResourceCommandExecutor commandExecutor;

        /// <summary>
        /// Tracks whether the speed-up panel is open. Each state object is new per transition, so
        /// this starts false every time.
        /// </summary>
        private bool isOpen;
        
        private IFarmPinController controller;
        private FarmPinDataWrapper dataWrapper;

        public void Enter(IFarmPinController controller)
        {
            this.controller = controller;
            dataWrapper = controller.Model.DataWrapper;
            
            var startTime = dataWrapper.StartTime;
            var collectTime = dataWrapper.CollectTime;
            
            // Example: start 1000 and duration 600 give 1600, and with now at 1700 the pin goes
            // straight to the ready state without touching the timer or view. At exactly 1600 it
            // stays in farming.
            var timeOver = startTime + collectTime < this.timeProvider.Timestamp;
            if (timeOver)
            {
                // The controller calls Exit on this state before moving on, so Exit runs even
                // though nothing was subscribed yet.
                this.controller.NextState();
                return;
            }
            
            this.timer.ProgressEvent += TimerProgressHandler;
            this.timer.CompleteEvent += TimerCompleteHandler;
            this.timer.StartTimer(startTime, collectTime);

            var view = this.controller.View;
            view.PlayAnimation("Timer");
            view.onOpenCloseClick += OnOpenCloseClickHandler;
            view.onSkipClick += OnSkipClickHandler;
        }

        public void Exit()
        {
            this.timer.StopTimer();
            this.timer.ProgressEvent -= TimerProgressHandler;
            this.timer.CompleteEvent -= TimerCompleteHandler;
            
            controller.View.onOpenCloseClick -= OnOpenCloseClickHandler;
            controller.View.onSkipClick -= OnSkipClickHandler;
        }

        private void OnSkipClickHandler()
        {
            var popup = this.popUpManager.Show<IConfirmPopup>(null, true, true, false, true);
            popup.SetData(
                "confirm.popup.skip.romance.timer.title",
                "confirm.popup.skip.romance.timer.description",
                () =>
                {
                    // Advances only when the skip command succeeds; otherwise the pin stays in
                    // this state and the timer keeps running.
                    var success = this.controller.Model.SkipFarming();
                    if (success)
                    {
                        this.controller.NextState();
                    }
                });
        }

        private void OnOpenCloseClickHandler()
        {
            isOpen = !isOpen;

            var trigger = isOpen ? "Speedup" : "CloseSpeeup";
            this.controller.View.PlayAnimation(trigger);
        }

        private void TimerProgressHandler(float progress, int timeLeft)
        {
            var view = this.controller.View;
            view.SetTimer(progress, timeFormatter.formatTime(timeLeft));
            
            // Uses the same GetTimeSkipPrice as FarmPinSkipCommand, fed with the timer's remaining
            // time on every tick.
            var skipPrice = this.config.Game.GetTimeSkipPrice(timeLeft);
            view.SkipButtonCostText = skipPrice.ToString();
        }

        private void TimerCompleteHandler()
        {
            this.controller.NextState();
        }
    }
}
