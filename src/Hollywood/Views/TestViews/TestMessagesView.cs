/*
 * Test popup for the social messaging system. Awake clears the on-screen log and wires three
 * buttons. One logs in through the social system model, one prints every message the messages
 * model holds, and one sends a gift message built from fixed values. Each action writes a line to
 * the log text, so the log shows what was pressed.
 */
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Core.SocialSystem.Messaging;
using FenbeVex.IoC;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.TestViews
{
    public class TestMessagesView : PopupView
    {
        [SerializeField]
        private Button connectButton;

        [SerializeField]
        private Button getMessagesButton;

        [SerializeField]
        private Button sendGiftButton;

        [SerializeField]
        private Text LogText;

        [Inject]
        private ISocialSystemModel socialSystemModel;

        [Inject]
        private IMessagesModel messageModel;

        private void Awake()
        {
            LogText.text = string.Empty;
            Print("Awaked");
            connectButton.onClick.AddListener(Connect);
            getMessagesButton.onClick.AddListener(GetMessages);
            sendGiftButton.onClick.AddListener(SendGift);
        }

        private void Connect()
        {
            Print("Connect()");
            socialSystemModel.Login();
        }

        private void GetMessages()
        {
            Print("GetMessages()");
            foreach (var msg in messageModel.Messages)
            {
                Print(msg.ToString());
            }
        }

        private void SendGift()
        {
            var msg = new SocialSystemMessage
            {
                uid = "5",
                category = SocialSystemMessageCategory.friends,
                type = SocialSystemMessageType.purchasedGift,
                key = "10"
            };
            Print($"SendGift {msg}");
            messageModel.SendMessage(msg);
        }

        /// <summary>
        /// Appends rather than replaces, so the log keeps every line written since Awake cleared
        /// it.
        /// </summary>
        private void Print(string value)
        {
            LogText.text += $"{value}\n";
        }
    }
}
