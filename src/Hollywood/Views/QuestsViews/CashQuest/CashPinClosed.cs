/*
 * Closed state of a pin. On Enter it listens for clicks, plays the "Close" animation and shows how
 * many taps remain. If the stored cooldown has not yet run out, it moves straight to Cooldown. A
 * click moves the pin to Open.
 */
using FenbeVex.IoC;
using FenbeVex.Utilities;
using MZRelease.Source.Game.CashMine;
using System;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinClosed : IPinState
    {
        private IPinController controller;
        private IPinView view;
        private IPinStorage storage;

        /// <summary>
        /// Filled by the container in CashPinStateFactory before Enter runs.
        /// </summary>
        [Inject]
        private ITimeProvider timeProvider;

        public void Enter(IPinController controller)
        {
            this.controller = controller;
            this.view = controller.View;
            this.storage = controller.Storage;

            this.view.OnClick += OnClickHandler;
            this.view.SetAnimationTrigger("Close");

            // Example: MaxClicks 10 and Progress 3 show "7"; zero or fewer left shows an empty
            // label.
            int energyLeft = this.storage.MaxClicks - this.storage.Progress;
            this.view.Value = energyLeft <= 0 ? string.Empty : energyLeft.ToString();

            // This runs after the click subscription, so the switch to Cooldown goes through
            // PinController, which destroys this state and removes that subscription.
            GoToNextStateIfNeed();
        }

        public void Destroy()
        {
            // Called by PinController when the state is replaced or disposed.
            this.controller.View.OnClick -= OnClickHandler;
        }

        public void Exit()
        {
        }

        private void OnClickHandler()
        {
            this.controller.SetState((int)MiningState.Open);
        }

        private void GoToNextStateIfNeed()
        {
            int timestamp = this.timeProvider.Timestamp;
            if (timestamp < this.storage.CooldownTill)
            {
                this.controller.SetState((int)MiningState.Cooldown);
            }
        }
    }
}
