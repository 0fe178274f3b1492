/*
 * Runs one row of a friend list, showing a friend's name, level and last-online time with a check
 * box and a gift button. SetData must be called first: it builds the profile utilities that
 * IsAvailable needs, stores the user and row type, and calls UpdateView. For the select-friends
 * type, a friend still on cooldown disables the component and starts a countdown whose callback is
 * UpdateView, so the row refreshes when the countdown ends. The animator trigger is recomputed
 * from type, availability, the parent's EnableSelection flag and the toggle state, and check box
 * changes and gift clicks are forwarded as events carrying the widget itself.
 */
using System;
using FenbeVex.Core.SocialSystem;
using FenbeVex.IoC;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Localization;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;

namespace Hollywood.Views.CoopQuestViews
{
    public class FriendSelectorWidget : UIView
    {
        public event Action<FriendSelectorWidget> OnValueChanged;
        public event Action<FriendSelectorWidget> OnGiftClicked;

        /// <summary>
        /// Null until SetData assigns it.
        /// </summary>
        public SocialSystemProfile User { get; private set; }

        public bool isOn
        {
            get
            {
                return checkBoxToggle.isOn;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a select-friends row is available only when no
        /// cooldown time is left, while invite and gift rows always count as available. Needs
        /// profileUtils, so read it only after SetData.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return widgetType == FriendSelectorWidgetType.SelectFriends && profileUtils.GetCooldownTimeLeft(this.User) <= 0 ||
                     widgetType == FriendSelectorWidgetType.InviteFriends || widgetType == FriendSelectorWidgetType.SendGift;
            }
        }

        [SerializeField]
        StandardText userName;

        [SerializeField]
        Image avatar;

        [SerializeField]
        StandardText levelText;

        [SerializeField]
        Animator panelAnimator;

        [SerializeField]
        Toggle checkBoxToggle;

        [SerializeField]
        StandardText lastTimeOnlineText;

        [SerializeField]
        StandardText alreadySentText;

        [SerializeField]
        RectTransform timerContainer;

        [SerializeField]
        StandardText timerText;

        [SerializeField]
        Button giftButton;

        [Inject]
        Timer timer;

        [Inject]
        ITimeProvider timeProvider;

        [Inject]
        ITimeFormatter timeFormatter;

        [Inject]
        ILocalizationManager localization;

        /// <summary>
        /// Defaults to SelectFriends, the first enum value, until SetData sets it.
        /// </summary>
        FriendSelectorWidgetType widgetType;
        /// <summary>
        /// Set true by SetData and changed by EnableSelection; it only affects which animation
        /// trigger is chosen, not whether the toggle accepts clicks.
        /// </summary>
        bool isSelectionEnabled;
        SocialSystemProfileUtils profileUtils;

        readonly string agoLocalization;
        
        public override void Init()
        {
            base.Init();
            checkBoxToggle.onValueChanged.AddListener(OnToggleValueChanged);
            this.giftButton.onClick.AddListener(OnGiftClickedHandler);
        }

        protected override void OnDestroy()
        {
            this.checkBoxToggle.onValueChanged.RemoveListener(OnToggleValueChanged);
            this.giftButton.onClick.RemoveListener(OnGiftClickedHandler);
            OnValueChanged = null;

            // The injected timer may be null, so it is checked before Uninit.
            if (timer != null)
            {
                timer.Uninit();
            }

            base.OnDestroy();
        }

        public void SetData(SocialSystemProfile user, FriendSelectorWidgetType type)
        {
            // A new helper is built on each SetData call using the injected time provider.
            this.profileUtils = new SocialSystemProfileUtils(
                this.timeProvider
            );
            
            this.User = user;
            this.widgetType = type;

            userName.TextKey = user.Name;
            levelText.TextKey = user.Level.ToString();
            isSelectionEnabled = true;

            UpdateView();
            
            // If the animator is not ready, UpdateView's trigger update returned early, so this
            // coroutine polls once per frame and applies the trigger when the animator becomes
            // ready.
            if(!panelAnimator.isInitialized)
            {
                CoroutineExecutor.StartCoroutine(WaitAndUpdateAnimationState());
            }
        }

        public void EnableSelection(bool value)
        {
            this.isSelectionEnabled = value;
            UpdateAnimationState();
        }

        void UpdateView()
        {
            // Re-enabled on every call so a row that finishes its cooldown, when the timer calls
            // UpdateView again, becomes active again.
            this.enabled = true;
            if(this.widgetType == FriendSelectorWidgetType.SelectFriends)
            {
                // A delta of zero or less, such as a last-online time ahead of the local clock,
                // falls back to the fixed "Few seconds" text.
                var timeDelta = this.timeProvider.Timestamp - this.User.LastOnlineAtTime;
                if (timeDelta > 0)
                {
                    this.lastTimeOnlineText.TextKey = string.Format(
                        localization.Get("friendselectorwidget.timeagoformat"),
                        GetLastOnlineTimeFormat(timeDelta)
                    );
                }
                else
                {
                    this.lastTimeOnlineText.TextKey = string.Format(
                        localization.Get("friendselectorwidget.timeagoformat"),
                        "Few seconds"
                    );

                }

                // The timer shows the remaining cooldown in timerText and calls UpdateView back as
                // its callback.
                if (!this.IsAvailable)
                {
                    this.enabled = false;
                    this.timer.Init(this.timerText, UpdateView);
                    this.timer.StartTimer(profileUtils.GetCooldownTimeLeft(this.User));
                }
            }
            else if (this.widgetType == FriendSelectorWidgetType.InviteFriends && !this.IsAvailable)
            {
                this.enabled = false;
                this.alreadySentText.TextKey = "friendselectorwidget.alreadysent";
            }

            UpdateAnimationState();
        }

        System.Collections.IEnumerator WaitAndUpdateAnimationState()
        {
            while (!panelAnimator.isInitialized)
            {
                yield return null;
            }

            UpdateAnimationState();
        }

        void UpdateAnimationState()
        {
            if (!this.panelAnimator.isInitialized)
            {
                return;
            }

            // The trigger name is the enum member's name, so the animator needs triggers named
            // like "Cooldown" or "Selected".
            panelAnimator.SetTrigger(ResolveAnimationTrigger().ToString());
        }

        /// <summary>
        /// Priority: an unavailable row shows Cooldown or AlreadySent, then gift rows show Gift,
        /// then a row with selection disabled shows Idle, and otherwise the check box state picks
        /// Selected or Selectable.
        /// </summary>
        FriendSelectorWidgetAnimationTrigger ResolveAnimationTrigger()
        {
            if(!this.IsAvailable)
            {
                if(this.widgetType == FriendSelectorWidgetType.SelectFriends)
                {
                    return FriendSelectorWidgetAnimationTrigger.Cooldown;
                }

                if(this.widgetType == FriendSelectorWidgetType.InviteFriends)
                {
                    return FriendSelectorWidgetAnimationTrigger.AlreadySent;
                }
            }

            if(this.widgetType == FriendSelectorWidgetType.SendGift)
            {
                return FriendSelectorWidgetAnimationTrigger.Gift;
            }

            if(!this.isSelectionEnabled)
            {
                return FriendSelectorWidgetAnimationTrigger.Idle;
            }
            return isOn ? FriendSelectorWidgetAnimationTrigger.Selected : FriendSelectorWidgetAnimationTrigger.Selectable;
        }

        /// <summary>
        /// The row's trigger is refreshed first, then listeners receive this widget so they can
        /// read isOn and User.
        /// </summary>
        void OnToggleValueChanged(bool value)
        {
            UpdateAnimationState();
            OnValueChanged.Dispatch(this);
        }

        void OnGiftClickedHandler()
        {
            OnGiftClicked.Dispatch(this);
        }
        string GetLastOnlineTimeFormat(int timeInSeconds)
        {
            // Only the largest whole unit is shown, with integer truncation: 90000 seconds gives 1
            // day, 86399 gives 0 days and then 23 hours, and 125 gives 2 minutes. More than 300
            // days returns an empty string.
            var days = timeInSeconds / 24 / 60 / 60;

            if (days > 300) return string.Empty;
            if (days > 0) return this.timeFormatter.formatTime(days, 0, 0, 0, true);

            var hours = timeInSeconds / 60 / 60;

            if (hours > 0) return this.timeFormatter.formatTime(0, hours, 0, 0, true);

            var minutes = timeInSeconds / 60;

            if (minutes > 0) return this.timeFormatter.formatTime(0, 0, minutes, 0, true);

            return this.timeFormatter.formatTime(0, 0, 0, timeInSeconds, true);
        }

        public enum FriendSelectorWidgetType
        {
            SelectFriends,
            InviteFriends,
            SendGift
        }


        enum FriendSelectorWidgetAnimationTrigger
        {
            Idle,
            Cooldown,
            Disabled,
            Selectable,
            Selected,
            Gift,
            AlreadySent
        }
    }
}
