/*
 * Open state of a pin. On Enter it shows the action text, the tap count and the progress bar, and
 * plays the "OpenRight" animation. Each click asks the storage for one tap and then refreshes the
 * bar and the taps left. Once progress reaches MaxClicks it starts the storage cooldown and moves
 * to Cooldown.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using MZRelease.Source.Game.CashMine;
using System;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinOpened : IPinState
    {
        private IPinController controller;
        private IPinView view;
        private IPinStorage storage;

        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private GameConfig gameConfig;

        public void Enter(IPinController controller)
        {
            this.controller = controller;
            this.view = controller.View;
            this.storage = controller.Storage;

            this.view.OnClick += OnClickHandler;
            this.view.ActionText = this.storage.ActionText;
            this.view.MaxClicks = this.storage.MaxClicks;
            this.view.SetAnimationTrigger("OpenRight");

            UpdateProgress();
            // A pin that re-enters Open already full goes straight to cooldown.
            GoToNextStateIfFinished();
        }

        public void Destroy()
        {
            this.controller.View.OnClick -= OnClickHandler;
        }

        public void Exit()
        {
        }
        
        private void OnClickHandler()
        {
            // The result is ignored; if the command fails, progress stays the same and the refresh
            // shows unchanged values.
            this.storage.IncreaseProgress();

            UpdateProgress();
            GoToNextStateIfFinished();
        }

        private void UpdateProgress()
        {
            this.view.Progress = this.storage.Progress;
            // Example: MaxClicks 5 and Progress 2 show 3 taps left and a bar at 0.4.
            this.view.EnergyLeft = this.storage.MaxClicks - this.storage.Progress;
        }

        private void GoToNextStateIfFinished()
        {
            IPinStorage pinStorage = controller.Storage;

            // Example: with MaxClicks 3, the third successful tap makes Progress 3 and passes this
            // check.
            if (pinStorage.Progress < pinStorage.MaxClicks)
            {
                return;
            }

            // Cooldown runs first so that the Cooldown state reads the new CooldownTill when it
            // takes over.
            pinStorage.Cooldown();
            this.controller.SetState((int)MiningState.Cooldown);
        }
    }
}
