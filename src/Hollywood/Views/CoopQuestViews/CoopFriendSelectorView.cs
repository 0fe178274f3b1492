/*
 * Runs a popup where the player picks friends to join a coop quest. Init sets the localized texts,
 * starts a social login if needed, and shows either the no-friends panel or the selectable friend
 * list. SetQuest must supply the quest before counts or limits appear, because Invalidate returns
 * early without it. Each selection change in the list re-runs Invalidate, which caps selection at
 * the quest's required friend count and enables the start button only once that count is reached.
 * Starting the quest dispatches the chosen user ids through OnQuestAccepted and hides the popup,
 * and Hide drops every button listener and subscriber.
 */
using System;
using Assets.Hollywood.Views;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using Hollywood.Views.CoopQuestViews.FriendsList;
using UnityEngine;

namespace Hollywood.Views.CoopQuestViews
{
    public class CoopFriendSelectorView : PopupView
    {
        /// <summary>
        /// Receives the UserId of each selected friend when the start button is pressed; Hide sets
        /// it to null, so no subscriber survives a hide.
        /// </summary>
        public event Action<string[]> OnQuestAccepted;

        [SerializeField]
        StandardText amountText;

        [SerializeField]
        StandardText amountDescriptionText;

        [SerializeField]
        StandardText descriptionText;

        [SerializeField]
        ExtendedButton inviteMoreFriends;

        [SerializeField]
        ExtendedButton inviteFriendsButton;

        [SerializeField]
        ExtendedButton startQuestButton;

        [SerializeField]
        RectTransform noPlayingFriendsPanel;

        [SerializeField]
        StandardText noPlayingFriendsText;

        [SerializeField]
        FriendListView friendListView;

        [SerializeField]
        RectTransform friendListPanel;

        [Inject]
        ISocialSystemModel socialSystemModel;

        [Inject]
        PopUpManager popUpManager;

        [Inject]
        IWidgetManager widgetManager;

        [Inject]
        ViewUtil viewUtils;

        /// <summary>
        /// Stays null until SetQuest; while null, Invalidate leaves the amount text and selection
        /// limits untouched.
        /// </summary>
        QuestConfig questConfig;

        /// <summary>
        /// With 1 friend selected and 3 required, the amount text reads "1/3".
        /// </summary>
        const string selectedFriendsCountFromat = "{0}/{1}";

        public override void Init()
        {
            base.Init();
            this.headerText.TextKey = "coopfriendselectorview.title";
            this.amountDescriptionText.TextKey = "coopfriendselectorview.amountdescription";
            this.descriptionText.TextKey = "coopfriendselectorview.description";
            this.inviteMoreFriends.GetComponentInChildren<StandardText>().TextKey = "coopfriendselectorview.invitefriendsbutton";
            this.startQuestButton.GetComponentInChildren<StandardText>().TextKey = "coopfriendselectorview.startquestbutton";
            this.noPlayingFriendsText.TextKey = "coopfriendselectorview.noplayingfriends";

            // The handler is subscribed before Login is called, so an outcome raised during the
            // Login call itself is still caught.
            if (!socialSystemModel.IsLoggedIn)
            {
                socialSystemModel.OnRequestSent += SocialModelOnRequestSentHandler;
                socialSystemModel.Login();
            }

            // With no friends only the invite button gets a listener; the start handler is never
            // attached on this path, so the quest cannot be started here.
            if (!socialSystemModel.HasFriends)
            {
                this.inviteMoreFriends.gameObject.SetActive(false);
                this.startQuestButton.interactable = false;
                this.inviteFriendsButton.onClick.AddListener(OnInviteFriendsButtonHandler);
                ActivateFriendListPanel(false);
                ActivateNoPlayingFriendsPanel(true);
                return;
            }

            // Start stays disabled until Invalidate sees the required number of friends selected.
            this.startQuestButton.interactable = false;
            ActivateNoPlayingFriendsPanel(false);
            this.inviteMoreFriends.onClick.AddListener(OnInviteFriendsButtonHandler);
            this.startQuestButton.onClick.AddListener(OnStartQuestButtonHandler);

            friendListView.Init(socialSystemModel.Friends, FriendListItem.FriendSelectorWidgetType.SelectFriends);
            friendListView.OnSelect += Invalidate;

            // HasFriends is true on this path, so this always shows the list.
            ActivateFriendListPanel(socialSystemModel.HasFriends);
        }

        public void SetQuest(QuestConfig quest)
        {
            this.questConfig = quest;
            // Now that a quest is set, the count text and button state refresh at once instead of
            // waiting for the next selection change.
            Invalidate();
        }

        public override void Hide()
        {
            this.inviteMoreFriends.onClick.RemoveAllListeners();
            this.inviteFriendsButton.onClick.RemoveAllListeners();
            this.startQuestButton.onClick.RemoveAllListeners();
            this.OnQuestAccepted = null;
            base.Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.inviteMoreFriends.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Unsubscribes itself so it runs once per login attempt; a failure shows a popup only if
        /// the user did not cancel.
        /// </summary>
        void SocialModelOnRequestSentHandler(bool success, bool cancelled)
        {
            this.socialSystemModel.OnRequestSent -= SocialModelOnRequestSentHandler;
            if(!success && !cancelled)
            {
                this.viewUtils.ShowLoginFailedPopup();
            }
        }

        void Invalidate()
        {
            if (this.questConfig == null)
            {
                return;
            }

            ActivateFriendListPanel(socialSystemModel.HasFriends);

            if (socialSystemModel.HasFriends)
            {
                UpdateFriendsSelectionState();
                UpdateSelectedFriendsCount();
            }
        }

        void OnStartQuestButtonHandler()
        {
            // Collects the UserId of every item in the list's current selection.
            var selectedFriends = this.friendListView.SelectedItems.Select(x => x.UserId).ToArray();
            this.OnQuestAccepted.Dispatch(selectedFriends);
            Hide();
        }

        void OnInviteFriendsButtonHandler()
        {
            // Hiding first strips every button listener and OnQuestAccepted, so no quest can be
            // accepted while the invite is in flight.
            Hide();
            this.socialSystemModel.OnRequestSent += OnInviteSentHandler;
            this.socialSystemModel.Invite(null);
        }

        void OnInviteSentHandler(bool success, bool cancelled)
        {
            this.socialSystemModel.OnRequestSent -= OnInviteSentHandler;
            // Success opens the invite-sent popup, failure without cancellation shows the failure
            // popup, and a cancelled invite shows nothing.
            if(success && !cancelled)
            {
                this.popUpManager.Show<InviteFriendSendView>(null, true, true);
            }
            else if(!cancelled)
            {
                this.viewUtils.ShowInviteSentFailedPopup();
            }
        }

        void UpdateFriendsSelectionState()
        {
            // With 2 required and 1 selected, selection stays open and start is disabled; at 2
            // selected, further selection is locked and start becomes enabled.
            var isFriendsSelectionAllowed = this.friendListView.SelectedItems.Count < this.questConfig.requiredNumberOfFriends;
            this.friendListView.EnableSelection(isFriendsSelectionAllowed);
            this.startQuestButton.interactable = !isFriendsSelectionAllowed;
        }

        void UpdateSelectedFriendsCount()
        {
            // TextKey is given the already formatted count here, not a localization key.
            this.amountText.TextKey = string.Format(selectedFriendsCountFromat, this.friendListView.SelectedItems.Count, this.questConfig.requiredNumberOfFriends);
        }

        void ActivateFriendListPanel(bool value)
        {
            this.friendListPanel.gameObject.SetActive(value);
        }

        void ActivateNoPlayingFriendsPanel(bool value)
        {
            this.noPlayingFriendsPanel.gameObject.SetActive(value);
        }
    }
}
