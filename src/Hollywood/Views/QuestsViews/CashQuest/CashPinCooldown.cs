/*
 * Cooldown state of a pin. It plays the "Cooldown" animation and, on each per-second tick from the
 * time provider, shows the time left until the storage's CooldownTill. Once that time is reached
 * it moves the pin back to Closed. Destroy removes the tick handler, so a replaced state stops
 * updating.
 */
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using MZRelease.Source.Game.CashMine;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinCooldown : IPinState
    {
        private IPinController controller;
        private IPinStorage storage;
        private IPinView view;

        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private ITimeFormatter timeFormatter;

        public void Enter(IPinController controller)
        {
            this.controller = controller;
            this.storage = controller.Storage;
            this.view = controller.View;
            this.view.SetAnimationTrigger("Cooldown");

            // The label is first filled on the next tick, not on Enter.
            this.timeProvider.OnSecondUpdate += OnTimerHandler;
        }

        public void Destroy()
        {
            this.timeProvider.OnSecondUpdate -= OnTimerHandler;
        }

        public void Exit()
        {
            
        }

        private void OnTimerHandler(float arg1)
        {
            int timestamp = this.timeProvider.Timestamp;
            if (timestamp < this.storage.CooldownTill)
            {
                // Example: CooldownTill 1000 and timestamp 940 give 60 seconds, passed to the
                // formatter.
                int secondsLeft = this.storage.CooldownTill - timestamp;
                this.view.Value = timeFormatter.formatTime(secondsLeft, false);
            }
            else
            {
                // When the timestamp equals or passes CooldownTill, Closed takes over, and Closed
                // will not return to Cooldown because the cooldown is over.
                this.controller.SetState((int)MiningState.Closed);
            }
        }
    }
}
