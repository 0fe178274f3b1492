/*
 * Popup asking the player for a romantic interest, using a man toggle and a woman toggle. The OK
 * button stays hidden until either toggle changes. Closing the popup runs a
 * RomanticInterestSelectionCommand on the user data with the choice.
 */
using FenbeVex.Audio;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.IoC;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class RomanticInterestSelectionView : PopupView
    {
        [SerializeField]
        private Toggle manSelection;
        [SerializeField]
        private Toggle womanSelection;

        [Inject]
        private ICommandExecutor commandExecutor;
        [Inject]
        private UserDataModel user;
        [Inject]
        private AudioManager audioManager;

        public override void Init()
        {
            base.Init();
            // Both toggles start off, so no choice is preselected; OK appears only after the
            // player touches a toggle.
            manSelection.isOn = false;
            womanSelection.isOn = false;

            okButton.gameObject.SetActive(false);
            
            // Both toggles share one handler that ignores the new value, so even switching a
            // toggle off reveals OK and plays the click sound.
            manSelection.onValueChanged.AddListener(
                delegate(bool x)
                {
                    ToggleValueChanged(x);
                }
                );
            
            womanSelection.onValueChanged.AddListener(
                delegate(bool x)
                {
                    ToggleValueChanged(x);
                }
            );
            headerText.TextKey = "romanticInterest_popup_title";
        }

        private void ToggleValueChanged(bool value)
        {
            audioManager.PlaySound(audioManager.Config.clickSound);
            okButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hiding commits the choice. Anything other than the man toggle being on, including both
        /// off, records Woman.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            var interest = manSelection.isOn ? RomanticInterest.Man : RomanticInterest.Woman;
            commandExecutor.Execute(new RomanticInterestSelectionCommand(interest, user));
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the toggle handlers added in Init.
            manSelection.onValueChanged.RemoveAllListeners();
            womanSelection.onValueChanged.RemoveAllListeners();
        }
    }
}
