/*
 * Lets the player choose a display name, filtering characters as they are typed and checking the
 * full name when editing ends. A valid name is trimmed, sent as a ChangePlayerNameCommand, and
 * confirmed in a popup. The input field is hidden while that popup is open and shown again when
 * the popup manager reports a hide. The command is tracked and this view hidden only when the
 * confirm action runs.
 */
using Hollywood.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views
{
    class PlayerNameSelectorView : PopupView
    {
        [SerializeField]
        InputField playerName;

        [SerializeField]
        StandardText errorText;

        [SerializeField]
        TMP_FontAsset fontAsset;

		[Inject]
		private UserDataModel model;
		[Inject]
		private ICommandExecutor commandExecutor;
        [Inject]
        private PopUpManager popupManager;
        [Inject]
        Config config;

        Regex regex;

        public override void Init()
        {
            // IsMatch is unanchored, so any name that contains at least one word character passes;
            // for example, "a!" matches while "  !" does not.
            regex = new Regex(@"(\w+)( \w)*");
            base.Init();
            playerName.onValidateInput += delegate (string input, int charIndex, char addedChar) { return ValidateInput(addedChar, input, charIndex); };
        }

        /// <summary>
        /// Returning '\0' makes the input field drop the typed character. A leading whitespace
        /// character and any glyph missing from fontAsset are refused this way.
        /// </summary>
        private char ValidateInput(char charToValidate, string input, int charIndex)
        {
            if (char.IsWhiteSpace(charToValidate) && string.IsNullOrEmpty(input))
            {
                errorText.text = "The character you entered is invalid.\n Please try another.";
                errorText.gameObject.SetActive(true);
                return '\0';
            }

            if (!fontAsset.HasCharacter(charToValidate))
            {
                errorText.text = "The character you entered is invalid.\n Please try another.";
                errorText.gameObject.SetActive(true);
                return '\0';
            }

            errorText.gameObject.SetActive(false);
            return charToValidate;
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            playerName.onEndEdit.AddListener(x => EnterPlayerNameEndHandler());
			// A stored name takes priority, otherwise the configured default is used; either one
			// is cleared to empty if it fails IsValidPlayerName.
			SetPlayerName(!string.IsNullOrEmpty(model.PlayerName) ? model.PlayerName : config.DefaultState.defaultName);
		}

        public void SetPlayerName(string name)
        {
            playerName.text = IsValidPlayerName(name) ? name : string.Empty;
        }

        private void EnterPlayerNameEndHandler()
        {
            // These characters are rejected before the regex check, because the regex alone would
            // accept a name such as "Ann#".
            var invalidChars = @"\/'][{}@#$%^&*()""|~,;";
            foreach (var character in playerName.text)
            {
                if (invalidChars.Contains(character))
                {
                    errorText.text = "The name you entered is invalid.\n Please try another.";
                    errorText.gameObject.SetActive(true);
                    return;
                }
            }

            if (IsValidPlayerName(playerName.text))
            {
                playerName.gameObject.SetActive(false);
                errorText.gameObject.SetActive(false);

                var name = playerName.text.Trim();
                var cmd = new ChangePlayerNameCommand(name);
                commandExecutor.Execute(cmd);

                var confirmpopup = popupManager.Show<ConfirmPopup>(null, true, false, false, true);
                // The handler stays subscribed until OnDestroy, so it reactivates the input field
                // after any popup hides.
                popupManager.OnHideUIView += ActivatePlayerNameSelectorView;
                confirmpopup.SetData("confirmpopup.playername.title", "confirmpopup.playername.message", () =>
                {
                    cmd.Track();
                    this.Hide();
                });
            }
            else
            {
                errorText.text = "The name you entered is invalid.\n Please try another.";
                errorText.gameObject.SetActive(true);
            }
        }

        void ActivatePlayerNameSelectorView(FenbeVex.Core.UI.IPopUpView popup)
        {
            if (playerName != null)
            {
                playerName.gameObject.SetActive(true);
            }
        }

        private bool IsValidPlayerName(string playerName)
        {
            return !string.IsNullOrEmpty(playerName) && regex.IsMatch(playerName);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            playerName.onEndEdit.RemoveAllListeners();
            popupManager.OnHideUIView -= ActivatePlayerNameSelectorView;
            playerName = null;
        }
    }
}
