/*
 * Wraps one social profile as a row model for the friend selector list. Display fields come
 * straight from the profile, while cooldowns and last-online text are computed on each read by the
 * shared profile utilities. Selection and gifting flags are plain state that the list changes.
 * Whether a row is available depends on the widget type it was built for.
 */
using FenbeVex.Core.SocialSystem;
using UnityEngine;

namespace Hollywood.Views.CoopQuestViews.FriendsList
{
    public class FriendsListData {
        public FriendListItem.FriendSelectorWidgetType WidgetType;
        private SocialSystemProfileUtils profileUtils;

        /// <summary>
        /// New rows start with selection enabled and gifting allowed; IsSelected keeps its default
        /// of false until Select is called.
        /// </summary>
        public FriendsListData(SocialSystemProfile profile, SocialSystemProfileUtils profileUtils, FriendListItem.FriendSelectorWidgetType widgetType) {
            WidgetType = widgetType;

            Profile = profile;
            this.profileUtils = profileUtils;

            IsSelectionEnabled = true;
            CanBeGifted = true;
        }

        public SocialSystemProfile Profile {
            get;
            private set;
        }

        /// <summary>
        /// Recomputed on every read, so a friend becomes available once their cooldown runs out,
        /// with no refresh call needed.
        /// </summary>
        public bool IsAvailable {
            get {
                if (WidgetType == FriendListItem.FriendSelectorWidgetType.SelectFriends) {
                    // For SelectFriends, a cooldown of 30 left makes the row unavailable, and 0 or
                    // any negative value makes it available.
                    if (profileUtils.GetCooldownTimeLeft(Profile) <= 0) {
                        return true;
                    } else {
                        return false;
                    }
                } else if (WidgetType == FriendListItem.FriendSelectorWidgetType.InviteFriends || WidgetType == FriendListItem.FriendSelectorWidgetType.SendGift) {
                    return true;
                }

                // Any widget type other than the three handled above is never available.
                return false;
            }
        }

        public bool IsSelectionEnabled {
            get;
            private set;
        }

        public bool CanBeGifted {
            get;
            set;
        }

        public string Name {
            get {
                return Profile.Name;
            }
        }

        public string Level {
            get {
                return (Profile.Level).ToString();
            }
        }

        public string PictureUrl {
            get {
                return Profile.PictureUrl;
            }
        }

        public string LastTimeOnline {
            get {
                return profileUtils.LastTimeOnline(Profile);
            }
        }

        public int CooldownTimeLeft {
            get {
                return profileUtils.GetCooldownTimeLeft(Profile);
            }
        }

        public int GiftingCooldownTimeLeft {
            get {
                return profileUtils.GetGiftingCooldownTimeLeft(Profile);
            }
        }

        public string FacebookId {
            get {
                return Profile.FacebookId;
            }
        }

        public string UserId {
            get {
                return Profile.UserId;
            }
        }

        public bool IsSelected {
            get;
            private set;
        }

        /// <summary>
        /// Changes only whether the row may be selected; it leaves IsSelected as it is.
        /// </summary>
        public void EnableSelection(bool value) {
            IsSelectionEnabled = value;
        }

        public void Select(bool value) {
            this.IsSelected = value;
        }
    }
}
