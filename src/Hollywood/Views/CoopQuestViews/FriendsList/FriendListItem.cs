/*
 * A single row in the friends list: SetData shows the friend's name and avatar, then one of three
 * layouts chosen by widget type. The row is itself a Button, and OnValueChanged hands subscribers
 * straight to that button's onClick, so ResetItem's RemoveAllListeners drops them as well. Each
 * new data object first passes through Release, which hides the optional parts. Passing the same
 * object again only refreshes the selector. The gift button raises OnGiftClicked and, 0.1 s later,
 * swaps itself for the "already sent" label.
 */
using System;
using System.Collections;
using System.ComponentModel;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Controls.ListView;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Hollywood.Views.CoopQuestViews.FriendsList
{
    public class FriendListItem : MZListViewItem<FriendsListData>
    {
        public enum FriendSelectorWidgetType
        {
            SelectFriends,
            InviteFriends,
            SendGift
        }

        [SerializeField] private StandardText userName;
        [SerializeField] private LoadableImage avatar;
        [SerializeField] private StandardText levelText;
        [SerializeField] private Image levelImage;
        [SerializeField] private Toggle checkBoxToggle;
        [SerializeField] private StandardText lastTimeOnlineText;
        [SerializeField] private StandardText alreadySentText;
        [SerializeField] private RectTransform timerContainer;
        [SerializeField] private StandardText timerText;
        [SerializeField] private Button giftButton;

        public event UnityAction OnValueChanged
        {
            add { thisButton.onClick.AddListener(value); }
            remove { thisButton.onClick.RemoveListener(value); }
        }

        public event Action<FriendsListData> OnGiftClicked;

        /// <summary>
        /// Set only when the data has a positive cooldown; otherwise the earlier value stays, so it
        /// can belong to a previous friend.
        /// </summary>
        public int CurrentCooldown { get; private set; }
        public int CurrentGiftingCooldown { get; private set; }
        public FriendsListData CurrentData { get; set; }  
        
        /// <summary>
        /// The gift button is wired once for the row's lifetime; reusing the row for other data
        /// keeps this listener in place.
        /// </summary>
        private void Awake()
        {
            giftButton.onClick.AddListener(OnGiftClickedHandler);
        }

        private void OnDestroy()
        {
            giftButton.onClick.RemoveAllListeners();
            OnGiftClicked = null;
            ResetItem();
        }

        public override void ResetItem()
        {
            // Clears only the row button's listeners, meaning the OnValueChanged subscribers; the
            // gift button listener and OnGiftClicked subscribers are kept.
            var thisButton = this.As<Button>();
            thisButton.onClick.RemoveAllListeners();
        }

        public override void SetData(FriendsListData data)
        {
            // A reference match is the refresh path taken after the data source updates. Select
            // and invite rows redraw the checkbox and clickability, and gift rows return
            // unchanged.
            if (data == CurrentData)
            {
                if (data.WidgetType == FriendSelectorWidgetType.SelectFriends
                    || data.WidgetType == FriendSelectorWidgetType.InviteFriends)
                {
                    ShowSelector(data);
                }

                return;
            }

            // Level image and text are left as they are here, so ShowInviteFriends hides them
            // itself.
            Release();

            userName.TextKey = data.Name;
            avatar.Load(data.PictureUrl);
            // Disables this component, not the GameObject, for unavailable friends.
            enabled = data.IsAvailable;
            CurrentData = data;
            switch (data.WidgetType)
            {
                case FriendSelectorWidgetType.SelectFriends:
                    ShowSelectFriends(data);
                    break;
                case FriendSelectorWidgetType.InviteFriends:
                    ShowInviteFriends(data);
                    break;
                case FriendSelectorWidgetType.SendGift:
                    ShowSendGift(data);
                    break;
                default:
                    // Only reached by a cast enum value outside the three members.
                    throw new InvalidEnumArgumentException();
            }
        }

        private void ShowSelectFriends(FriendsListData data)
        {
            ShowLastTimeOnline(data);
            ShowReputationLevel(data);
            ShowTimer(data);
            ShowSelector(data);
        }

        private void ShowLastTimeOnline(FriendsListData data)
        {
            lastTimeOnlineText.gameObject.SetActive(true);
            lastTimeOnlineText.TextKey = data.LastTimeOnline;
        }

        private void ShowReputationLevel(FriendsListData data)
        {
            levelImage.gameObject.SetActive(true);
            levelText.gameObject.SetActive(true);
            levelText.text = data.Level;
        }

        private void ShowTimer(FriendsListData data)
        {
            // Only visibility and CurrentCooldown are set here; the timer label's text is not
            // written.
            if (data.CooldownTimeLeft > 0)
            {
                timerContainer.gameObject.SetActive(true);
                timerText.gameObject.SetActive(true);
                CurrentCooldown = data.CooldownTimeLeft;
            }
            else
            {
                timerContainer.gameObject.SetActive(false);
                timerText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// When the gift cooldown is positive, the timer is shown. Otherwise the timer is hidden,
        /// and CanBeGifted decides between the gift button and the "already sent" label.
        /// </summary>
        private void ShowGiftTimer(FriendsListData data)
        {
            if (data.GiftingCooldownTimeLeft > 0)
            {
                timerText.gameObject.SetActive(true);
                timerContainer.gameObject.SetActive(true);
                CurrentGiftingCooldown = data.GiftingCooldownTimeLeft;
            }
            else
            {
                timerContainer.gameObject.SetActive(false);
                timerText.gameObject.SetActive(false);
                giftButton.gameObject.SetActive(data.CanBeGifted);
                alreadySentText.gameObject.SetActive(!data.CanBeGifted);
            }
        }

        private void ShowInviteFriends(FriendsListData data)
        {
            lastTimeOnlineText.gameObject.SetActive(false);
            levelImage.gameObject.SetActive(false);
            levelText.gameObject.SetActive(false);
            ShowSelector(data);
        }

        private void ShowSendGift(FriendsListData data)
        {
            ShowLastTimeOnline(data);
            ShowReputationLevel(data);
            // The button needs both no cooldown and CanBeGifted, while the label depends only on
            // CanBeGifted. With a cooldown of 30 and CanBeGifted true, only the timer shows. With
            // a cooldown of 30 and CanBeGifted false, the timer and the label both show.
            giftButton.gameObject.SetActive(data.GiftingCooldownTimeLeft <= 0 && data.CanBeGifted);
            alreadySentText.gameObject.SetActive(!data.CanBeGifted);
            timerContainer.gameObject.SetActive(data.GiftingCooldownTimeLeft > 0);
            timerText.gameObject.SetActive(data.GiftingCooldownTimeLeft > 0);
        }

        private void ShowSelector(FriendsListData data)
        {
            // The checkbox appears only for available friends while selection is enabled, but
            // clickability follows IsSelectionEnabled alone.
            checkBoxToggle.gameObject.SetActive(data.IsAvailable && data.IsSelectionEnabled);
            checkBoxToggle.isOn = data.IsSelected;
            thisButton.interactable = data.IsSelectionEnabled;
        }

        private void Release()
        {
            checkBoxToggle.gameObject.SetActive(false);
            lastTimeOnlineText.gameObject.SetActive(false);
            alreadySentText.gameObject.SetActive(false);
            timerContainer.gameObject.SetActive(false);
            timerText.gameObject.SetActive(false);
            giftButton.gameObject.SetActive(false);
        }

        private Button thisButton
        {
            get { return this.As<Button>(); }
        }

        private void OnGiftClickedHandler()
        {
            // Ignores clicks that arrive before any data has been set.
            if (CurrentData == null)
                return;
            
            OnGiftClicked.Dispatch(CurrentData);
            // Runs on CoroutineExecutor rather than this component, so the delayed swap can still
            // fire after the row is destroyed.
            CoroutineExecutor.StartCoroutine(DelayedGiftingButtonUpdate());
        }

        private IEnumerator DelayedGiftingButtonUpdate()
        {
            yield return new WaitForSeconds(0.1f);
            
            // Unity's overloaded null check is true for destroyed objects, which guards the case
            // where the row went away during the wait.
            if (giftButton != null && alreadySentText != null)
            {
                giftButton.gameObject.SetActive(false);
                alreadySentText.gameObject.SetActive(true);
            }
        }
    }
}
