/*
 * Popup that lets a player send a problem report with an email, a name and a message. Start
 * prefills the fields from the user model and keeps surrogate characters out of the message.
 * UpdateWidgets wires the field and button listeners and prepares normal and red color blocks.
 * Each change re-validates the input, stores the fields back into the user model, and enables Send
 * only for a non-blank message and an email that matches the pattern. Sending merges the message
 * with any crash log and posts it with the log, game state, reset counter and version history.
 * Success closes the popup after three seconds; failure shows an error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using GarraNex.Services;
using FenbeVex.Core.Network;
using FenbeVex.Game;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using Hollywood.Models;
using System.Globalization;
using FenbeVex.ResourcesEngine;
using FenbeVex.Logging;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hollywood.Views
{
    public class SendReportPopup : PopupView
    {
        /// <summary>
        /// The local part must start and end with a letter or digit, with dashes, dots and word
        /// characters allowed between them. After @ comes one or more dot-terminated labels, each
        /// at least two characters long, then a top-level part of 2 to 9 letters. A local part
        /// ending in a dot fails, as does a one-character domain label.
        /// </summary>
        const string pattern = @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])?@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";

        [Inject]
        private UserDataModel userModel;

        [Inject]
        private ICrashReporter crashReporter;
        
        [Inject]
        private GlobalModel globalModel;
        
        [Inject]
        private ILogger logger;

        [Inject]
        private IGameController gameController;

        [Inject]
        IForceUpdateManager updater;
        
        [SerializeField]
        private MZInputField emailField;
        
        [SerializeField]
        private MZInputField firstNameField;
        
        [SerializeField]
        private MZInputField lastNameField;
        
        [SerializeField]
        private MZInputField messageText;

        [SerializeField]
        private StandardText errorText;

        [SerializeField]
        private StandardText titleText;

        [SerializeField]
        private StandardText infoText;

        [SerializeField]
        private ExtendedButton sendButton;

        ColorBlock normalColor;
        ColorBlock invalidColor;
        
        void Start ()
        {
            // A failure while prefilling is logged and the popup still finishes its setup.
            try
            {
                emailField.text = userModel.email ?? string.Empty;
                firstNameField.text = userModel.firstName ?? string.Empty;
                lastNameField.text = userModel.lastName ?? string.Empty;
            }
            catch (Exception e)
            {
                logger.LogException(e, this);
            }
            AlwaysClickablePopup = true;

            // Returning '\0' rejects the typed character, so surrogate halves, such as those of
            // many emoji, never enter the message.
            messageText.onValidateInput += (string x, int y, char c) => {
                var unicodeCategory = char.GetUnicodeCategory(c);
                return unicodeCategory == UnicodeCategory.Surrogate ? '\0' : c;
            };
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            if(titleText != null)
            {
                titleText.TextKey = "sendreportpopup.title";
            }
            
            emailField.onValueChanged.AddListener((string x) => MessageChangedHandler());
            // The message re-validates on every change and at the end of editing, the email only
            // on change. The name fields have no listener, so their values reach the user model
            // only when another field changes.
            messageText.onEndEdit.AddListener((string x) => MessageChangedHandler());
            sendButton.onClick.AddListener(() => SendButtonClicked());
            messageText.onValueChanged.AddListener(s => MessageChangedHandler(s));
            button.onClick.AddListener(Hide);
            sendButton.interactable = true;

            errorText.gameObject.SetActive(false);
            infoText.gameObject.SetActive(false);

            // ColorBlock is a struct, so both blocks are copies of the email field's colors; only
            // the invalid one turns red, and the message field uses the same pair.
            normalColor = emailField.colors;
            invalidColor = emailField.colors;
            invalidColor.normalColor = Color.red;
        }

        void MessageChangedHandler(string s = null)
        {
            sendButton.interactable = IsValidMessage && IsValidEmail;
            userModel.email = emailField.text;
            userModel.firstName = firstNameField.text;
            userModel.lastName = lastNameField.text;
            emailField.colors = IsValidEmail ? normalColor : invalidColor;
            messageText.colors = IsValidMessage ? normalColor : invalidColor;
        }

        bool IsValidMessage {
            get {
                // A message of only whitespace counts as empty.
                var normalizedText = messageText.text.Trim();
                return !string.IsNullOrEmpty(normalizedText);
            }
        }
        
        bool IsValidEmail {
            get {
                // The empty check comes first because Regex.IsMatch throws on null input.
                return !string.IsNullOrEmpty(emailField.text) && Regex.IsMatch(emailField.text, pattern);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            sendButton.onClick.RemoveAllListeners();
        }

        private void SendButtonClicked()
        {
            // Validity is checked again at click time rather than trusting the button state.
            if (IsValidEmail && IsValidMessage)
            {
                sendButton.interactable = false;
                // Disabling the base close button also makes Hide refuse to close the popup until
                // the request completes.
                button.interactable = false;
                SendReport ();
            }
            else
            {
                if (!IsValidEmail)
                {
                    emailField.colors = invalidColor;
                }
                if (!IsValidMessage)
                {
                    messageText.colors = invalidColor;
                }
            }
        }

        private void SendReport()
        {
            infoText.gameObject.SetActive(false);
            errorText.gameObject.SetActive(false);

            var log = crashReporter.GetLog();
            var state = globalModel.ToJson();
            // A null crash log leaves the message unchanged; otherwise the log follows the message
            // on a new line.
            var crashLog = CrashReporter.GetCrashLog();

            var mergedMessage = new StringBuilder();
            mergedMessage.Append(messageText.text);
            if (crashLog != null)
            {
                mergedMessage.AppendLine();
                mergedMessage.Append(crashLog);
            }

            // Creates an Ajax for `Problem Report`
            var ajax = new MZLibAjax();
            ajax.OnDone += WWWCompleteHandler;
            ajax.ProblemReport(emailField.text, firstNameField.text, lastNameField.text, mergedMessage.ToString(), log, state, gameController.ResetCounter, updater.VersionHistory);
        }

        private void WWWCompleteHandler(NetworkTask status)
        {

            // Unity's destroyed-object check: when the popup's button no longer exists, the
            // response is ignored.
            if (!this.button)
            {
                return;
            }

            if (status.success)
            {
                infoText.gameObject.SetActive(true);
                errorText.gameObject.SetActive(false);

                // Stored crash reports are cleared only after a successful send.
                CrashReport.RemoveAll();
                CoroutineExecutor.StartCoroutine(ClosePopupAfterDelay());
            }
            else
            {
                sendButton.interactable = true;
                errorText.gameObject.SetActive(true);
                infoText.gameObject.SetActive(false);
                logger.LogWarning(GetType().Name, "error while sending report: " + status.error);
            }
            // The close button is re-enabled in both cases, which lets Hide work again, including
            // the delayed close after success.
            button.interactable = true;
        }
        
        System.Collections.IEnumerator ClosePopupAfterDelay()
        {
            yield return new WaitForSeconds(3.0f);
            Hide();
        }
        
        public override void Hide()
        {
            // Hide does nothing while the close button is missing or disabled, as it is during a
            // send.
            if (button && button.interactable)
            {
                base.Hide();
            }
        }
    }
}
