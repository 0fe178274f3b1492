/*
 * Shows the preparation-complete popup for a romance task and keeps running until it closes. Both
 * branches set the same title and the task description. For an optional task it also shows bonus
 * progress, computed from the character's current date points plus the configured optional task
 * points. The action ends when the popup finishes hiding or when a 10 second coroutine runs out.
 */
using System.Collections;
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class ShowRomancePreparationCompletePopupAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<RomanceTaskWrapper> romanceTaskWrapper;
        [Inject]
        private PopUpManager popupManager;
        [Inject]
        private ILocalizationManager localization;

        private UnityEngine.Coroutine endRoutine;

        protected override string info => $"Show preparation complete popup for {character}";

        protected override void OnExecute()
        {
            var popup = popupManager.Show<IRomancePreparationCompletePopup>();

            var config = romanceTaskWrapper.value.Config;
            
            if (romanceTaskWrapper.value.Mandatory)
            {
                popup.SetData(localization["romance.preparation.complete.popup.title"],
                    localization[config.Description]);
            }
            else
            {
                popup.SetData(localization["romance.preparation.complete.popup.title"],
                    localization[config.Description]);

                var data = model.GetCharacterData(character.value.id);
                // With 40 current points and an optionalTaskPoints of 15, progress is computed for
                // 55 to preview the total after the bonus. Nothing is saved to the data here.
                var points = data.dateData.points + model.Config.optionalTaskPoints;
                var progress = model.GetDateProgress(points);
                
                popup.SetBonusData(progress);
            }

            popup.OnHideComplete += OnHideComplete;
            
            // The coroutine handle is kept so that OnHideComplete can stop the timer.
            endRoutine = StartCoroutine(End());
        }

        private IEnumerator End()
        {
            // WaitForSeconds uses scaled game time, so a time scale of 0 holds this fallback back.
            yield return new UnityEngine.WaitForSeconds(10f);
            
            EndAction();
        }

        /// <summary>
        /// Unsubscribes so the popup stops calling this handler, and stops any pending timer so
        /// that End does not call EndAction a second time.
        /// </summary>
        private void OnHideComplete(IPopUpView x)
        {
            x.OnHideComplete -= OnHideComplete;

            if (endRoutine != null)
            {
                StopCoroutine(endRoutine);
                endRoutine = null;
            }
            
            EndAction();
        }
    }
}
