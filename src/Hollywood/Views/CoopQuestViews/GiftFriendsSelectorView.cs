/*
 * A popup listing the player's friends as gift widgets. When logged in at Init, it builds one
 * widget per friend from the social model. Otherwise it shows a connect panel whose button starts
 * a login. A gift click hides DressUpView, reactivates the parallax background's parent, and waits
 * until DressUpView is gone. It then opens a friend dress-up for that friend and hides this popup.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Views.CoopQuestViews.FriendsList;
using Hollywood.Views.DressUpViews;
using FenbeVex.Common.Parallax;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hollywood.Views.CoopQuestViews
{
    public class GiftFriendsSelectorView : PopupView
    {
        [SerializeField] private StandardText titleText;
        [SerializeField] private StandardText descriptionText;
        [SerializeField] private Transform itemContainer;
        [SerializeField] private Button connectButton;
        [SerializeField] private StandardText toolTip;
        [SerializeField] private Transform connectPanel;
        
        [Inject] private ISocialSystemModel socialSystemModel;
        [Inject] private PopUpManager popupManager;
        [Inject] private IWidgetManager widgetManager;

        private IList<FriendSelectorWidget> selectedWidgets;
        private IList<SocialSystemProfile> friends;
        /// <summary>
        /// The parent of the first ParallaxBackground found, which may be inactive; stays null if
        /// none exists.
        /// </summary>
        private Transform worldCanvas;

        public override void Init()
        {
            base.Init();
            titleText.TextKey = "giftfriendsselectorview.title";
            descriptionText.TextKey = "giftfriendsselectorview.description";
            selectedWidgets = new List<FriendSelectorWidget>();
            
            if (socialSystemModel.IsLoggedIn)
            {
                LoadFriends();
            }
            else
            {
                connectPanel.gameObject.SetActive(true);
                toolTip.TextKey = "giftfriendsselectorview.connect";
                connectButton.onClick.AddListener(OnConnectHandler);
            }
            
            var bgs = Resources.FindObjectsOfTypeAll<ParallaxBackground>();
            if (bgs != null && bgs.Length > 0)
            {
                worldCanvas = bgs[0].transform.parent;
            }
        }

        public override void Hide()
        {
            // Clearing the container drops the widgets and with them their gift subscriptions.
            itemContainer.RemoveChildren();
            selectedWidgets.Clear();
            base.Hide();
        }

        private void UpdateList()
        {
            selectedWidgets.Clear();
            itemContainer.RemoveChildren();
            
            foreach (var friend in friends)
            {
                // Each refresh clears the container first, so friends are never listed twice.
                var widget = widgetManager.Show<FriendSelectorWidget>(itemContainer, false, false, false, false);
                widget.SetData(friend, FriendSelectorWidget.FriendSelectorWidgetType.SendGift);
                widget.OnGiftClicked += OnGiftClickedHandler;
            }
        }

        private IList<SocialSystemProfile> LoadFriends()
        {
            // With no friends, the container stays empty and `friends` keeps its earlier value.
            if (!socialSystemModel.HasFriends)
            {
                return null;
            }
            
            friends = socialSystemModel.Friends;
            UpdateList();
            return friends;
        }

        private void OnGiftClickedHandler(FriendSelectorWidget widget)
        {
            var friend = widget.User;
            popupManager.Hide<DressUpView>();

            if (worldCanvas != null)
            {
                worldCanvas.gameObject.SetActive(true);
            }
            
            CoroutineExecutor.StartCoroutine(DelayedFriendDressupShow(friend));
        }

        private IEnumerator DelayedFriendDressupShow(SocialSystemProfile friend)
        {
            // WaitUntil checks each frame until the hidden DressUpView is no longer returned.
            yield return new WaitUntil(() => popupManager.Get<DressUpView>() == null);
            
            var friendDressUp = new FriendDressUpMediator();
            friendDressUp.Inject();
            friendDressUp.User = friend;
            friendDressUp.ShowDressUpPopup();
            popupManager.Hide<GiftFriendsSelectorView>();
        }

        private void OnConnectHandler()
        {
            if (!socialSystemModel.LoginInProgress)
            {
                // Each press while no login is running adds another subscription to OnRequestSent.
                socialSystemModel.OnRequestSent += SocialModelOnRequestSentHandler;
                socialSystemModel.Login();
            }
        }
        
        private void SocialModelOnRequestSentHandler(bool success, bool cancelled)
        {
            
        }
    }
}
