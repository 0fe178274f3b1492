/*
 * Drives the message-center icon: its button opens MessageCenterPopupView and a notification pip
 * shows when something is waiting. Init wires the button and subscribes to message and
 * social-model changes. At Init the pip lights only for a logged-in user with messages. Message
 * updates also light it while the FirstFaceBookLogin checkpoint is missing. Social-model changes
 * refresh it after a 1.2 second coroutine delay, which also requires a login.
 */
using FenbeVex.Core.SocialSystem.Messaging;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Core.SocialSystem;
using Facebook.Unity;
using FenbeVex.CheckpointSystem;

namespace Hollywood.Views.SocialSystem
{
    public class MessageCenterIconView : UIView
    {
        [SerializeField]
        private ExtendedButton messageCenterButton;
        [SerializeField]
        private StandardText notificationText;
        [SerializeField]
        private Image notificationPip;

        #region InjectedProperties

        [Inject]
        private IMessagesModel messagesModel;

        [Inject]
        private ISocialSystemModel socialSystemModel;

        [Inject]
        private PopUpManager popupManager;

        [Inject]
        private ICheckpointModel checkPointModel;

        #endregion

        public MessageCenterIconView() { }

        public override void Init()
        {
            base.Init();
            this.messageCenterButton.onClick.AddListener(this.MessageCenterButtonHandler);
            messagesModel.OnMessagesUpdated += OnMessagesUpdated;

            socialSystemModel.OnChanged += OnSocialSystemModelChanged;

            notificationPip.gameObject.SetActive(socialSystemModel.IsLoggedIn && messagesModel.Messages.Count > 0);
        }

        public override void Uninit()
        {
            base.Uninit();
            this.messageCenterButton.onClick.RemoveAllListeners();
            // Guarded with a null check because OnDestroy also reaches Uninit.
            if (messagesModel != null)
            {
                messagesModel.OnMessagesUpdated -= OnMessagesUpdated;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Uninit();
        }

        private void OnMessagesUpdated()
        {
            // Unlike Init and the delayed path, this ignores the login state, so a missing
            // checkpoint can light the pip while logged out.
            notificationPip.gameObject.SetActive(messagesModel.Messages.Count > 0 || !checkPointModel.HasCheckpoint("FirstFaceBookLogin"));
        }

        private void OnSocialSystemModelChanged()
        {
            CoroutineExecutor.StartCoroutine(DelayedNotificationPipUpdate());
        }

        private IEnumerator DelayedNotificationPipUpdate()
        {
            // Wait a moment so the UI has time to update
            yield return new WaitForSeconds(1.2f);

            // Unity's overloaded null check is true once the pip's object is destroyed during the
            // wait, so the coroutine stops instead of touching it.
            if (notificationPip == null)
            {
                yield break;
            }
            if (socialSystemModel.IsLoggedIn)
            {
                bool showNotificationPip = (messagesModel.Messages.Count > 0 || !checkPointModel.HasCheckpoint("FirstFaceBookLogin"));
                notificationPip.gameObject.SetActive(showNotificationPip);
            }
            else
            {
                notificationPip.gameObject.SetActive(false);
            }
        }

        private void MessageCenterButtonHandler()
        {
            // Clicks during a login are ignored. Without an initialised Facebook SDK or a login
            // the popup opens at once; otherwise it opens from the callback after the permissions
            // are retrieved.
            if (socialSystemModel.LoginInProgress)
            {
                return;
            }

            if (FB.IsInitialized == false || !socialSystemModel.IsLoggedIn)
            {
                ShowMessageCenterView();
            }
            else
            {
                socialSystemModel.RetrievePermissions(this.ShowMessageCenterView);
            }
        }

        private void ShowMessageCenterView()
        {
            popupManager.Show<MessageCenterPopupView>();
        }
    }
}
