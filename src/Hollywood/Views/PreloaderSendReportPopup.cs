/*
 * Collects an email address, names and a message on the preloader screen and sends them as a
 * problem report. The report also carries the log, the serialized GlobalModel, any crash log and
 * the version history. Start wires the fields and send button so the button is usable only while
 * both the email and the message are valid, and the email field is tinted red while invalid. After
 * a send attempt finishes, the popup waits two seconds and then calls the callback given to
 * SetData.
 */
using System.Collections;
using System.Text;
using GarraNex.Services;
using FenbeVex.Core.Network;
using FenbeVex.IoC;
using FenbeVex.Logging;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;
using System;
using Hollywood.Models;
using System.Linq;
using System.Text.RegularExpressions;

namespace Hollywood.Views
{
    public class PreloaderSendReportPopup : MonoBehaviour, Injectable
    {
        /// <summary>
        /// Accepts addresses whose local part starts and ends with a letter or digit, followed by
        /// one or more domain labels and a final label of 2 to 9 letters.
        /// </summary>
        const string pattern = @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])?@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";
        private event Action OnHidden;

        [SerializeField]
        MZInputField emailField;

        [SerializeField]
        MZInputField firstNameField;

        [SerializeField]
        MZInputField lastNameField;

        [SerializeField]
        MZInputField messageText;

        [SerializeField]
        Text errorText;

        [SerializeField]
        Text infoText;

        [SerializeField]
        ExtendedButton sendButton;

        ColorBlock normalColor;
        ColorBlock invalidColor;

        void Start()
        {
            emailField.onValueChanged.AddListener(x => MessageChangedHandler());
            messageText.onEndEdit.AddListener(x => MessageChangedHandler());
            sendButton.onClick.AddListener(() => SendButtonClicked());
            messageText.onValueChanged.AddListener(s => MessageChangedHandler(s));
            errorText.gameObject.SetActive(false);
            infoText.gameObject.SetActive(false);
            sendButton.interactable = IsValidMessage && IsValidEmail;

            normalColor = emailField.colors;
            // Both blocks start as copies of the field's colors, and only the invalid copy gets a
            // red normal color, so switching between them changes just that color.
            invalidColor = emailField.colors;
            invalidColor.normalColor = Color.red;

            // Every transform under this popup tags its children AlwaysClickable.
            GetComponentsInChildren<Transform>().ForEach(x =>
            {
                x.transform.ForAllChildren(y => y.tag = "AlwaysClickable");
            });
        }

        public void SetData(Action hideCallback)
        {
            OnHidden = hideCallback;
        }

        void MessageChangedHandler(string s = null)
        {
            sendButton.interactable = IsValidMessage && IsValidEmail;
            emailField.colors = IsValidEmail ? normalColor : invalidColor;
        }

        bool IsValidMessage
        {
            get
            {
                // Empty text, and text made of one to five spaces, counts as no message.
                if (messageText.text == " " || messageText.text == "  " || messageText.text == "   " || messageText.text == "    " || messageText.text == "     ")
                {
                    return false;
                }
                else
                {
                    return !string.IsNullOrEmpty(messageText.text);
                }
            }
        }

        bool IsValidEmail
        {
            get { return !string.IsNullOrEmpty(emailField.text) && Regex.IsMatch(emailField.text, pattern); }
        }

        protected void OnDestroy()
        {
            sendButton.onClick.RemoveAllListeners();
        }

        private void SendButtonClicked()
        {
            if (IsValidEmail && IsValidMessage)
            {
                // The button stays disabled while the request is in flight and is re-enabled only
                // on failure.
                sendButton.interactable = false;
                SendReport();
            }
            else
            {
                if (!IsValidEmail)
                {
                    emailField.placeholder.color = Color.red;
                }

                if (!IsValidMessage)
                {
                    messageText.placeholder.color = Color.red;
                }
            }
        }

        void SendReport()
        {
            infoText.gameObject.SetActive(false);
            errorText.gameObject.SetActive(false);
            var logText = this.Resolve<ICrashReporter>().GetLog();
            var serializedGlobalModel = this.Resolve<GlobalModel>().ToJson();
            var avManager = this.Resolve<IForceUpdateManager>();
            var crashLog = CrashReporter.GetCrashLog();
            var messageBuilder = new StringBuilder();
            messageBuilder.Append(messageText.text);
            // Any crash log goes on a new line after the user's message.
            if (crashLog != null)
            {
                messageBuilder.AppendLine();
                messageBuilder.Append(crashLog);
            }

            MZLibAjax ajax = new MZLibAjax();
            ajax.OnDone += WWWCompleteHandler;
            ajax.ProblemReport(emailField.text, firstNameField.text, lastNameField.text, messageBuilder.ToString(), logText, serializedGlobalModel, 0, avManager.VersionHistory);
        }

        private void WWWCompleteHandler(NetworkTask status)
        {
            if (status.success)
            {
                infoText.gameObject.SetActive(true);
                errorText.gameObject.SetActive(false);
                // Stored Unity crash reports are deleted only after a successful send.
                UnityEngine.CrashReport.RemoveAll();
            }
            else
            {
                sendButton.interactable = true;
                errorText.gameObject.SetActive(true);
                infoText.gameObject.SetActive(false);
                Debug.LogWarningFormat("[PreloaderSendReportPopup] Error while sending report: {0}", status.error);
            }

            // The delayed hide runs after both success and failure.
            StartCoroutine(HideWithDelay());
        }

        IEnumerator HideWithDelay()
        {
            yield return new WaitForSeconds(2);
            // Without a SetData callback, the popup stays open after the delay.
            if (OnHidden != null)
            {
                OnHidden();
            }
        }
    }
}
