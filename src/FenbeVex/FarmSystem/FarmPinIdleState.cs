/*
 * Shows an unstarted pin with its title, cost and duration, and starts farming on click. If the
 * stored start time shows farming already began, it passes straight on to the farming state.
 */
using Hollywood.Views;
using Hollywood.Views.FarmViews;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;

namespace FenbeVex.FarmSystem
{
    public class FarmPinIdleState : Injectable, IState, IController, IFarmPinState
    {
        [Inject]
        private ITimeFormatter timeFormatter;
        
        [Inject]
        private ITimeProvider timeProvider;
        
        private bool isOpen;
        
        private IFarmPinController controller;
        private FarmPinDataWrapper dataWrapper;

        public void Enter(IFarmPinController controller)
        {
            this.controller = controller;
            dataWrapper = controller.Model.DataWrapper;

            var startTime = dataWrapper.StartTime;
            // Any positive start time counts as started, including the value 1 written by
            // FarmPinSkipCommand. Reset and collect write 0, which means not started.
            if (startTime > 0) // it means that timer is created and we need to feed back
            {
                this.controller.NextState();
                return;
            }
            
            var view = this.controller.View;
            view.BackgroundSprite = dataWrapper.CostTransaction.resource.sprite;
            view.StartButtonCostSprite = dataWrapper.CostTransaction.resource.sprite;

            // Takes the absolute value, so a cost Value of -50 displays as 50.
            var costValue = Mathf.Abs(dataWrapper.CostTransaction.Value).ToString();
            view.StartButtonCostText = costValue;
            view.StartCostSprite = dataWrapper.CostTransaction.resource.sprite;
            view.StartCostText = costValue;
            view.TitleText = dataWrapper.Title;
            view.IdleTimerText = timeFormatter.formatTime(dataWrapper.CollectTime);
            view.PlayAnimation("Availabe");
            
            view.onOpenCloseClick += OnOpenCloseClickHandler;
            view.onStartClick += StartClickHandler;
        }

        public void Exit()
        {
            controller.View.onOpenCloseClick -= OnOpenCloseClickHandler;
            controller.View.onStartClick -= StartClickHandler;
        }

        private void OnOpenCloseClickHandler()
        {
            isOpen = !isOpen;

            var trigger = isOpen ? "Open" : "Close";
            controller.View.PlayAnimation(trigger);
        }

        private void StartClickHandler()
        {
            // Start runs through the command executor and the state advances right after. The
            // farming state then reads the start time from the shared state object.
            controller.Model.StartFarming();
            
            this.controller.NextState();
        }
    }
}
