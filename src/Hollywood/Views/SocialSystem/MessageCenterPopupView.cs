/*
 * Runs a popup with two tabs: a message list built from messagesModel, and a friend list for
 * sending gifts. It also shows a connect panel until the player is logged in. Init wires the
 * buttons and tabs, and it opens the messages tab when the player is already logged in. Opening
 * that tab drops messages whose sender has no profile, builds view models with UpdateMessages and
 * adds one item view per model to contentPanel. Each collected message raises OnMessagesUpdated,
 * which counts collections against a batch of 10 and either rebuilds the list or shows a load-more
 * button that starts a new batch. The messagesTabOpen flag stops either tab handler from running
 * twice in a row, and login and invite results arrive through OnRequestSent subscriptions that
 * remove themselves when they fire.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Hollywood.Views;
using FenbeVex.Controller;
using Hollywood.Views.CoopQuestViews;
using Hollywood.Views.CoopQuestViews.FriendsList;
using FenbeVex.Configs;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Core.SocialSystem.Messaging;
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.CheckpointSystem;
using FenbeVex.Localization;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.SocialSystem
{
    public class MessageCenterPopupView : PopupView
    {
        [SerializeField]
        private Transform contentPanel;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button connectToFacebookButton;
        [SerializeField]
        private Button InviteMoreFriendsButton;
        [SerializeField]
        private Button LoadMoreMessagesButton;
        [SerializeField]
        private ToggleButton messagesTab;
        [SerializeField]
        private ToggleButton giftingTab;
        [SerializeField]
        private RectTransform connectToFacebookPanel;
        [SerializeField]
        private RectTransform friendListPanel;
        [SerializeField]
        private RectTransform messagesPanel;
        [SerializeField]
        private RectTransform firstLoginRewardPanel;
        [SerializeField]
        private FriendListView friendListView;
        [SerializeField]
        private StandardText noFriendsPlayingText;
        [SerializeField]
        private StandardText noMessagesToShow;
        [SerializeField]
        private StandardText moreMessagesAvailable;
        [SerializeField]
        private StandardText giftTabDescriptionText;

        [Inject]
        private ISocialSystemModel socialSystemModel;
        [Inject]
        private IMessagesModel messagesModel;
        [Inject]
        private ILocalizationManager localizationManager;
        [Inject]
        private IWidgetManager widgetManager;
        [Inject]
        private PopUpManager popUpManager;
        [Inject]
        private ICharacterClothesModel characterClothesModel;
        [Inject]
        private GameConfig gameConfig;
        [Inject]
        private ICommandExecutor commandExecutor;
        [Inject]
        private ICheckpointModel checkPointModel;
        [Inject]
        private ViewUtil viewUtils;
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private ITrackingUtilities tracking;

        /// <summary>
        /// True while the messages tab is shown. It starts false, so OpenGiftingTabHandler does
        /// nothing until the messages tab has been opened once.
        /// </summary>
        private bool messagesTabOpen;
        private List<SocialSystemMessage> fakeMessages;
        private const int MAX_MESSAGES_SLOTS = 10;
        /// <summary>
        /// Number of message slots left in the current batch. OnMessagesUpdated recomputes it as
        /// MAX_MESSAGES_SLOTS minus collectedMessages, and UpdateFakeMessages uses it to cap how
        /// many invite items it adds.
        /// </summary>
        private int maxMessages;
        /// <summary>
        /// Messages collected since the last reset. Init and LoadMoreMessages set it to 0, and each
        /// OnMessagesUpdated call that gets past its guards adds one.
        /// </summary>
        private int collectedMessages;
        /// <summary>
        /// Friend list as it stood when the gifting tab was last opened. OnGiftClickedHandler
        /// searches it to find the profile that was clicked.
        /// </summary>
        private IList<SocialSystemProfile> friends;
        /// <summary>
        /// Set when a gift send starts and cleared inside the session callback. Further gift clicks
        /// are ignored until the callback has run.
        /// </summary>
        private bool giftingInProgress;

        /// <summary>
        /// Every rebuild assigns the same list to messagesModel.ViewModelList as well, so the model
        /// and the popup share one list.
        /// </summary>
        public List<MessageCenterItemViewModel> ViewModelList { get; set; }

        public override void Init()
        {

            base.Init();

            // Adds the messages-updated subscription here. OpenMessagesTabHandler removes and
            // re-adds it, so the handler stays subscribed only once.
            messagesModel.OnMessagesUpdated += OnMessagesUpdated;

            messagesTab.onValueChanged.AddListener((args) =>
            {
                OpenMessagesTabHandler();
            });
            
            giftingTab.onValueChanged.AddListener((args) =>
            {
                OpenGiftingTabHandler();
            });

            closeButton.onClick.AddListener(() =>
            {
                // Runs the notification check before the popup hides.
                socialSystemModel.CheckForNotifications(false);
                Hide();
            });

            InviteMoreFriendsButton.onClick.AddListener(InviteMoreFriendsHandler);
            connectToFacebookButton.onClick.AddListener(ConnectToFacebookHandler);
            LoadMoreMessagesButton.onClick.AddListener(LoadMoreMessages);

            // If the player is not logged in, only the connect panel and an empty messages panel
            // show. The first-login reward panel shows only while the FirstFaceBookLogin
            // checkpoint is missing.
            if (socialSystemModel.IsLoggedIn)
            {
                OpenMessagesTabHandler();
                connectToFacebookPanel.gameObject.SetActive(false);
            }
            else
            {
                firstLoginRewardPanel.gameObject.SetActive(!checkPointModel.HasCheckpoint("FirstFaceBookLogin"));
                connectToFacebookPanel.gameObject.SetActive(true);
                noFriendsPlayingText.gameObject.SetActive(false);
                InviteMoreFriendsButton.gameObject.SetActive(false);
                friendListPanel.gameObject.SetActive(false);
                messagesPanel.gameObject.SetActive(true);
                giftTabDescriptionText.gameObject.SetActive(false);
                noMessagesToShow.gameObject.SetActive(false);
            }
            // Runs after the tab setup above, so whatever value OpenMessagesTabHandler left in
            // maxMessages is replaced with a full batch of 10.
            maxMessages = MAX_MESSAGES_SLOTS;
            collectedMessages = 0;
            // collectedMessages was just set to 0, so this comparison is false and the load-more
            // button starts hidden.
            LoadMoreMessagesButton.gameObject.SetActive(collectedMessages == MAX_MESSAGES_SLOTS);

            // Both tabs can be used only when the player is logged in.
            // SocialModelOnRequestSentHandler turns them on after a successful login.
            giftingTab.interactable = socialSystemModel.IsLoggedIn;
            messagesTab.interactable = socialSystemModel.IsLoggedIn;

            // Translates the description key, then puts the configured minimum gift value into its
            // format slot. The formatted text replaces the key.
            var translation = giftTabDescriptionText.TextKey.Translate();
            giftTabDescriptionText.TextKey = string.Format(translation, gameConfig.giftTransaction.minValue.ToString());

        }
        
        /// <summary>
        /// Removes the model subscription and clears every listener added in Init. The null checks
        /// matter because Unity objects compare equal to null once they are destroyed, and
        /// OnDestroy also calls this method.
        /// </summary>
        public override void Uninit()
        {
            
            base.Uninit();
            
            if (messagesModel != null)
            {
                messagesModel.OnMessagesUpdated -= OnMessagesUpdated;
            }

            if (messagesTab != null)
            {
                messagesTab.onValueChanged.RemoveAllListeners();
            }

            if (giftingTab != null)
            {
                giftingTab.onValueChanged.RemoveAllListeners();
            }

            if (closeButton != null)
            {
                closeButton.onClick.RemoveAllListeners();
            }

            if (InviteMoreFriendsButton != null)
            {
                InviteMoreFriendsButton.onClick.RemoveAllListeners();
            }

            if (connectToFacebookButton != null)
            {
                connectToFacebookButton.onClick.RemoveAllListeners();
            }

            if (LoadMoreMessagesButton != null)
            {
                LoadMoreMessagesButton.onClick.RemoveAllListeners();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Uninit();
        }

        /// <summary>
        /// Shows the messages panel and rebuilds its items from scratch. The items are cleared
        /// first so that a rebuild does not repeat them. If UpdateMessages returns nothing, the
        /// empty-state text shows and the method stops. Otherwise maxMessages is set from the item
        /// count: 4 items give 4, and 12 items give 10 − 12 = −2. Then one view is added per item.
        /// </summary>
        private void OpenMessagesTabHandler()
        {
            if (messagesTabOpen)
            {
                return;
            }
                
            messagesTabOpen = true;

            friendListPanel.gameObject.SetActive(false);
            messagesPanel.gameObject.SetActive(true);
            
            // Senders with no profile are handled before the list is built, so no items are made
            // for their messages.
            RejectMessagesFromUnknownProfiles();
            
            contentPanel.RemoveChildren();
            maxMessages = MAX_MESSAGES_SLOTS;
            ViewModelList = UpdateMessages();
            messagesModel.ViewModelList = ViewModelList;
            if (ViewModelList.Count == 0)
            {
                noMessagesToShow.gameObject.SetActive(true);
                // Any earlier subscription is removed first, so OnMessagesUpdated runs once for
                // each event.
                if (messagesModel != null)
                {
                    messagesModel.OnMessagesUpdated -= OnMessagesUpdated;
                    messagesModel.OnMessagesUpdated += OnMessagesUpdated;
                }

                return;
            }
            
            if (ViewModelList.Count < MAX_MESSAGES_SLOTS)
            {
                maxMessages = ViewModelList.Count;
            }
            else
            {
                maxMessages -= ViewModelList.Count;
            }

            foreach (MessageCenterItemViewModel messageViewModel in ViewModelList)
            {
                AddMessageView(messageViewModel);
            }
        }

        /// <summary>
        /// Spawns one item view under contentPanel and fills it from the view model. A null model
        /// is skipped.
        /// </summary>
        private void AddMessageView(MessageCenterItemViewModel messageViewModel)
        {
            if (messageViewModel == null)
            {
                return;
            }
            MessageCenterItemView view = widgetManager.Show<MessageCenterItemView>(contentPanel, false, false, false, false);
            view.SetData(messageViewModel);
            // Every item's collection feeds back into OnMessagesUpdated, which counts the
            // collection and redraws the list.
            view.OnMessageCollected += OnMessagesUpdated;
            // When the view model has no Messages list, collecting it also tells messagesModel to
            // update its messages.
            if (messageViewModel.Messages == null)
            {
                view.OnMessageCollected += () =>
                {
                    messagesModel.UpdateMessages();
                };
            }
        }

        /// <summary>
        /// Swaps to the friend panel and refreshes it from socialSystemModel.Friends. With zero
        /// friends, the no-friends text shows and the list view is hidden, but the invite button
        /// always shows.
        /// </summary>
        private void OpenGiftingTabHandler()
        {
            if (!messagesTabOpen)
            {
                return;
            }
            
            messagesTabOpen = false;
            
            friendListPanel.gameObject.SetActive(true);
            messagesPanel.gameObject.SetActive(false);
            giftTabDescriptionText.gameObject.SetActive(true);
            
            friends = socialSystemModel.Friends;
            noFriendsPlayingText.gameObject.SetActive(friends.Count() == 0);
            
            friendListView.Init(friends, FriendListItem.FriendSelectorWidgetType.SendGift);
            // A subscription is added each time this handler passes its guard.
            friendListView.OnGiftClicked += OnGiftClickedHandler;
            friendListView.gameObject.SetActive(friends.Count() > 0);
            InviteMoreFriendsButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sends a gift to the clicked friend and marks that friend as no longer giftable.
        /// </summary>
        private void OnGiftClickedHandler(FriendsListData data)
        {
            if (giftingInProgress)
            {
                return;
            }
            
            // With UseFakeFriends set, no message is sent. The matching profile's cooldown is set
            // locally to the current timestamp plus 57600, and the entry is marked as not
            // giftable.
            if (socialSystemModel.UseFakeFriends)
            {
                var profile = friends.Find(x => x.UserId == data.UserId);

                profile.GiftingCoolDownAtTime = timeProvider.Timestamp + 57600;
                data.CanBeGifted = false;
                return;
            }
            
            giftingInProgress = true;
            
            // The send, the cooldown command and the tracking call run only if the session check
            // succeeds. Otherwise giftingInProgress stays set.
            CheckSessionAndRun(() =>
            {
                // The gift message carries the configured gift resource id as its key.
                var message = new SocialSystemMessage
                {
                    uid = data.UserId,
                    category = SocialSystemMessageCategory.friends,
                    type = SocialSystemMessageType.purchasedGift,
                    key = gameConfig.giftTransaction.resource.id.ToString()
                };
                messagesModel.SendMessage(message);
                    
                commandExecutor.Execute(new SetNextProfileGiftingCooldownCommand(data.UserId));
                data.CanBeGifted = false;

                giftingInProgress = false;
                
                tracking.GiftSent();
            });
        }

        /// <summary>
        /// Subscribes before calling Invite, so OnInviteSentHandler receives the result of this
        /// request.
        /// </summary>
        private void InviteMoreFriendsHandler()
        {
            socialSystemModel.OnRequestSent += OnInviteSentHandler;
            socialSystemModel.Invite(null);
        }
        
        /// <summary>
        /// Handles the invite result once and then unsubscribes. The popup hides in every case. A
        /// success that was not cancelled opens InviteFriendSendView, a failure that was not
        /// cancelled shows the failure popup, and a cancel shows nothing more.
        /// </summary>
        private void OnInviteSentHandler(bool success, bool cancelled)
        {
            socialSystemModel.OnRequestSent -= OnInviteSentHandler;
            Hide();
            
            if (success && !cancelled)
            {
                popUpManager.Show<InviteFriendSendView>();
            } 
            else if (!cancelled)
            {
                viewUtils.ShowInviteSentFailedPopup();
            }
        }

        /// <summary>
        /// Starts a login unless one is already running. The close and connect buttons are turned
        /// off until the result arrives.
        /// </summary>
        private void ConnectToFacebookHandler()
        {
            if (socialSystemModel.LoginInProgress)
            {
                return;
            }
            
            socialSystemModel.OnRequestSent += SocialModelOnRequestSentHandler;
            socialSystemModel.Login();
            EnableCloseButton(false);
        }
        
        /// <summary>
        /// Handles the login result once. A failure that was not cancelled hides the popup and
        /// shows the login-failed popup, and a cancel only hides it. When the player is logged in
        /// and the widgets still exist, the tabs are turned on and the connect panel is hidden. The
        /// reward panel is hidden too, because !IsLoggedIn is false. Then the messages list opens
        /// and the buttons are turned back on.
        /// </summary>
        private void SocialModelOnRequestSentHandler(bool success, bool cancelled)
        {
            socialSystemModel.OnRequestSent -= SocialModelOnRequestSentHandler;
            if (!success && !cancelled)
            {
                Hide();
                viewUtils.ShowLoginFailedPopup();
            }
            else
            {
                if (cancelled)
                {
                    Hide();
                }
                
                if (socialSystemModel.IsLoggedIn && giftingTab != null && messagesTab != null && connectToFacebookPanel != null && firstLoginRewardPanel != null)
                {
                    giftingTab.interactable = socialSystemModel.IsLoggedIn;
                    messagesTab.interactable = socialSystemModel.IsLoggedIn;
                    connectToFacebookPanel.gameObject.SetActive(!socialSystemModel.IsLoggedIn);
                    firstLoginRewardPanel.gameObject.SetActive(!socialSystemModel.IsLoggedIn && !checkPointModel.HasCheckpoint("FirstFaceBookLogin"));
                    OpenMessagesTabHandler();
                    EnableCloseButton(true);
                }
            }
        }

        /// <summary>
        /// Despite the name, this sets both the close button and the connect button.
        /// </summary>
        private void EnableCloseButton(bool value)
        {
            if (closeButton != null)
            {
                closeButton.interactable = value;
            }

            if (connectToFacebookButton != null)
            {
                connectToFacebookButton.interactable = value;
            }
        }

        /// <summary>
        /// Accepts, through AcceptMessageWithMaxAmount, every message whose uid has no known
        /// profile. All matches are gathered into a separate list first, so the loop over
        /// messagesModel.Messages finishes before any accept call runs.
        /// </summary>
        private void RejectMessagesFromUnknownProfiles()
        {
            var messages = messagesModel.Messages;
            var messagesWithoutProfile = new List<SocialSystemMessage>();
            foreach (var message in messages)
            {
                if (!socialSystemModel.ProfileExists(message.uid))
                {
                    messagesWithoutProfile.Add(message);
                }
            }

            foreach (var message in messagesWithoutProfile)
            {
                messagesModel.AcceptMessageWithMaxAmount(message);
            }
        }

        /// <summary>
        /// Reacts to a collected message only while this popup is active and the messages tab is
        /// open.
        /// </summary>
        private void OnMessagesUpdated()
        {
            if (!popUpManager.IsPopupActive<MessageCenterPopupView>())
            {
                return;
            }

            if (!messagesTabOpen)
            {
                return;
            }
            
            collectedMessages++;
            
            // For example, after 3 collections maxMessages is 10 − 3 = 7 and the list is rebuilt.
            // On the 10th it reaches 0, and the load-more controls show instead.
            maxMessages = MAX_MESSAGES_SLOTS - collectedMessages;

            contentPanel.RemoveChildren();

            if (maxMessages > 0)
            {    
                ViewModelList = UpdateMessages();
                messagesModel.ViewModelList = ViewModelList;

                foreach (var messageViewModel in ViewModelList)
                {
                    AddMessageView(messageViewModel);
                }
                // The empty-state text shows only when both the model's messages and the rebuilt
                // list are empty.
                noMessagesToShow.gameObject.SetActive(messagesModel.Messages.Count == 0 && ViewModelList.Count == 0);
            }
            else
            {
                // The load-more text and button appear when either the batch is spent or the
                // model still holds messages.
                moreMessagesAvailable.gameObject.SetActive(collectedMessages == MAX_MESSAGES_SLOTS || messagesModel.Messages.Count > 0);
                LoadMoreMessagesButton.gameObject.SetActive(collectedMessages == MAX_MESSAGES_SLOTS || messagesModel.Messages.Count > 0);
            }
        }

        /// <summary>
        /// Starts a new batch: both counters reset, the list is rebuilt, and the load-more controls
        /// are hidden again.
        /// </summary>
        private void LoadMoreMessages()
        {
            contentPanel.RemoveChildren();
            
            maxMessages = MAX_MESSAGES_SLOTS;
            collectedMessages = 0;
            ViewModelList = UpdateMessages();
            messagesModel.ViewModelList = ViewModelList;
            
            foreach (MessageCenterItemViewModel messageViewModel in ViewModelList)
            {
                AddMessageView(messageViewModel);
            }
            noMessagesToShow.gameObject.SetActive(ViewModelList.Count == 0);
            moreMessagesAvailable.gameObject.SetActive(false);
            LoadMoreMessagesButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the item list in a fixed order. The first-login item comes first while its
        /// checkpoint is missing. Next come one coop-quest item that groups all questReward
        /// messages and one gift item that groups all purchasedGift messages, followed by one item
        /// for each invite message. With UseFakeMessages set, the generated list is returned
        /// instead.
        /// </summary>
        private List<MessageCenterItemViewModel> UpdateMessages()
        {
            // The property is reset here, and UpdateFakeMessages also appends to it.
            ViewModelList = new List<MessageCenterItemViewModel>();
            
            if (messagesModel.UseFakeMessages)
            {
                return UpdateFakeMessages();
            }
            
            if (!checkPointModel.HasCheckpoint("FirstFaceBookLogin"))
            {
                var viewModel = new MessageCenterFirstLoginViewModel(null);
                ViewModelList.Add(viewModel);
            }
            
            MessageCenterItemViewModel coopQuestViewModel = CreateCoopQuestViewModel();
            if (coopQuestViewModel != null)
            {
                ViewModelList.Add(coopQuestViewModel);
            }
            
            MessageCenterItemViewModel giftViewModel = CreateGiftViewModel();
            if (giftViewModel != null)
            {
                ViewModelList.Add(giftViewModel);
            }
            
            var inviteFriendAnswers = messagesModel.Messages.FindAll(x => x.type == SocialSystemMessageType.invite);
            if (inviteFriendAnswers.Count == 0)
            {
                return ViewModelList;
            }
            
            foreach (var inviteAnswer in inviteFriendAnswers)
            {
                var viewModel = new MessageCenterInviteFriendViewModel(inviteAnswer);
                ViewModelList.Add(viewModel);
            }
            
            return ViewModelList;
        }

        private MessageCenterItemViewModel CreateCoopQuestViewModel()
        {
            var coopQuestMessages = messagesModel.Messages.FindAll(x => x.type == SocialSystemMessageType.questReward);
            if (coopQuestMessages.Count == 0)
            {
                return null;
            }
            
            var viewModel = new MessageCenterCoopQuestViewModel(coopQuestMessages);
            return viewModel;
        }

        private MessageCenterItemViewModel CreateGiftViewModel()
        {
            var gifts = messagesModel.Messages.FindAll(x => x.type == SocialSystemMessageType.purchasedGift);
            if (gifts.Count == 0)
            {
                return null;
            }
            
            var viewModel = new MessageCenterGiftViewModel(gifts);
            return viewModel;
        }

        #region FAKE_METHODS

        /// <summary>
        /// Builds `amount` invite messages with uids Friend_0 to Friend_{amount−1} and the key
        /// "accepted". Zero or a negative amount gives an empty list.
        /// </summary>
        private List<SocialSystemMessage> FakeInvitationMessages(int amount)
        {
            var fakeList = new List<SocialSystemMessage>();
            for (int i = 0; i < amount; i++)
            {
                SocialSystemMessage message = new SocialSystemMessage
                {
                    category = SocialSystemMessageCategory.friends,
                    uid = $"Friend_{i}",
                    key = "accepted",
                    type = SocialSystemMessageType.invite
                };
                fakeList.Add(message);
            }
            
            return fakeList;
        }
        
        private List<SocialSystemMessage> FakeGiftMessages(int amount)
        {
            var fakeList = new List<SocialSystemMessage>();
            for (int i = 0; i < amount; i++)
            {
                SocialSystemMessage message = new SocialSystemMessage
                {
                    category = SocialSystemMessageCategory.friends,
                    uid = $"Friend_{i}",
                    key = "2",
                    type = SocialSystemMessageType.purchasedGift,
                };
                fakeList.Add(message);
            }
            
            return fakeList;
        }
        
        /// <summary>
        /// Builds two questReward messages per index, one for each of two keys, so an amount of 3
        /// gives 6 messages.
        /// </summary>
        private List<SocialSystemMessage> FakeCoopMessages(int amount)
        {
            var fakeList = new List<SocialSystemMessage>();
            for (int i = 0; i < amount; i++)
            {
                SocialSystemMessage messageWithNoReward = new SocialSystemMessage
                {
                    category = SocialSystemMessageCategory.friends,
                    uid = $"Friend_{i}",
                    key = "847",
                    type = SocialSystemMessageType.questReward
                };
                fakeList.Add(messageWithNoReward);
            }
            
            for (int i = 0; i < amount; i++)
            {
                SocialSystemMessage messageWithBaseReward = new SocialSystemMessage
                {
                    category = SocialSystemMessageCategory.friends,
                    uid = $"Friend_{i}",
                    key = "846",
                    type = SocialSystemMessageType.questReward
                };
                fakeList.Add(messageWithBaseReward);
            }
            
            return fakeList;
        }
        
        /// <summary>
        /// Adds a coop item and a gift item when they are not empty, taking one slot for each. Then
        /// it adds invite items up to the smaller of FakeInviteCount and the slots left. For
        /// example, with 10 slots and both items present, 8 remain, so a FakeInviteCount of 12
        /// gives 8 invites.
        /// </summary>
        private List<MessageCenterItemViewModel> UpdateFakeMessages()
        {
            var fakeViewModel = CreateFakeQuestViewModel(SocialSystemMessageType.questReward);
            if (fakeViewModel != null)
            {
                ViewModelList.Add(fakeViewModel);
                maxMessages--;
            }

            var fakeGiftViewModel = CreateFakeQuestViewModel(SocialSystemMessageType.purchasedGift);
            if (fakeGiftViewModel != null)
            {
                ViewModelList.Add(fakeGiftViewModel);
                maxMessages--;
            }
            var amount = messagesModel.FakeInviteCount < maxMessages ? messagesModel.FakeInviteCount : maxMessages;
            
            var fakeAnswersViewModel = FakeInvitationMessages(amount);

            foreach (var message in fakeAnswersViewModel)
            {
                var viewModel = CreateFakeQuestViewModel(SocialSystemMessageType.invite, message);
                ViewModelList.Add(viewModel);
            }
            
            return ViewModelList;
        }

        /// <summary>
        /// When inviteMessage is given, it alone is wrapped, whatever the type is. Otherwise the
        /// list comes from the coop or gift builder. Any other type leaves the list empty, and an
        /// empty list returns null.
        /// </summary>
        private FakeMessageCenterItemViewModel CreateFakeQuestViewModel(SocialSystemMessageType type, SocialSystemMessage inviteMessage = null)
        {
            var fakeQuestViewModel = new List<SocialSystemMessage>();
            
            switch (type)
            {
                case SocialSystemMessageType.questReward:
                    fakeQuestViewModel = FakeCoopMessages(messagesModel.FakeCoopCount);
                    break;
                case SocialSystemMessageType.purchasedGift:
                    fakeQuestViewModel = FakeGiftMessages(messagesModel.FakeGiftCount);
                    break;
            }

            if (inviteMessage != null)
            {
                var list = new List<SocialSystemMessage>();
                list.Add(inviteMessage);
                var viewModel = new FakeMessageCenterItemViewModel(list);
                return viewModel;
            }

            if (fakeQuestViewModel.Count <= 0)
            {
                return null;
            }

            var viewModel2 = new FakeMessageCenterItemViewModel(fakeQuestViewModel);
            return viewModel2;
        }

        #endregion

        /// <summary>
        /// Calls SetDressUpItems with null and runs the action only when the callback reports
        /// success and the action is not null.
        /// </summary>
        void CheckSessionAndRun(System.Action action)
        {
            socialSystemModel.SetDressUpItems(null, (act) =>
            {
                if (!act.Success || action == null)
                    return;
                
                action();
            });
        }
    }
}
