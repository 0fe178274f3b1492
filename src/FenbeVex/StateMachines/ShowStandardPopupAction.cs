/*
 * Shows a standard popup filled from a config after an optional delay, and ends the graph action
 * once the popup has hidden. A checkpoint key makes it a one-time step: if the checkpoint already
 * exists, the action ends without showing anything, and closing the popup records the checkpoint
 * with value 1 through the command executor.
 */
using System.Collections;
using FenbeVex.CheckpointSystem;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
    public class ShowStandardPopupAction : GameAction
    {
        [Inject] readonly PopUpManager popupManager;
        [Inject] readonly ILocalizationManager localizationManager;
        [Inject] readonly Controller.ICommandExecutor commandExecutor;
        [Inject] readonly ICheckpointModel checkpointModel;

        public BBParameter<StandardPopUp> standardPopUpPrefab;
        public BBParameter<StandartPopupConfig> standartPopupConfig;
        public string checkpointKey;
        public float delay = 0f;

        protected override string info => $"Show {standardPopUpPrefab} for {standartPopupConfig}";

        protected override void OnExecute()
        {
            // A null key skips the checkpoint lookup, so the popup shows on every run and hiding
            // writes no checkpoint.
            if (checkpointKey != null && checkpointModel.HasCheckpoint(checkpointKey))
            {
                EndAction();
            }
            else
            {
                CoroutineExecutor.StartCoroutine(ShowWithDelay());
            }
        }

        private void ShowPopup()
        {
            CoroutineExecutor.StartCoroutine(ShowWithDelay());
        }
        
        private IEnumerator ShowWithDelay()
        {
            // The delay is in seconds and defaults to zero.
            yield return new WaitForSeconds(delay);

            // The shown view must be a StandardPopUp for the setters below to apply.
            var popup = popupManager.Show(standardPopUpPrefab.value) as StandardPopUp;
            // The title and both texts are looked up as localization keys, while the image comes
            // straight from the config.
            popup.HeaderText = localizationManager[standartPopupConfig.value.title];
            popup.Text1 = localizationManager[standartPopupConfig.value.text1];
            popup.Text2 = localizationManager[standartPopupConfig.value.text2];
            popup.MiddleImage = standartPopupConfig.value.sprite;
            // Cancel, premium and close buttons are all hidden on this popup.
            popup.CancelButtonVisible = false;
            popup.PremiumButtonVisible = false;
            popup.CloseButtonVisible = false;
            popup.OnHideComplete += OnHideComplete;
        }

        void OnHideComplete(IPopUpView x)
        {
            // Recording the checkpoint on hide is what sends later runs down the early-end path in
            // OnExecute.
            if (checkpointKey != null)
            {
                var cmd = new UpdateCheckpointCommand(checkpointKey, 1).Inject();
                this.commandExecutor.Execute(cmd);
            }

            x.OnHideComplete -= OnHideComplete;
            EndAction();
        }
    }
}
