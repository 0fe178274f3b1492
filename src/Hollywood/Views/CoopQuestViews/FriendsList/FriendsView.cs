/*
 * Popup that shows a friend list for picking co-op friends. Awake wires the close button to Hide.
 * Init fills the list with 100 generated profiles sorted by the profile utilities and opens the
 * list in SelectFriends mode. Hiding runs a full garbage collection.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using FenbeVex.Core.SocialSystem;
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.CoopQuestViews.FriendsList
{
    public class FriendsView : PopupView {

        #region Assigned in the inspector
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private FriendListView listView;
        #endregion

        #region Injected dependencies
        [Inject]
        private ITimeProvider timeProvider;
        #endregion

        private IList<SocialSystemProfile> friends;

        void Awake() {
            closeButton.onClick.AddListener(Hide);
        }

        public override void Init() {
            base.Init();
            // Each Init builds a new list and replaces the previous one.
            friends = GetFriends();
            listView.Init(friends, FriendListItem.FriendSelectorWidgetType.SelectFriends);
        }

        private IList<SocialSystemProfile> GetFriends() {
            List<SocialSystemProfile> friends = new List<SocialSystemProfile>();

            // Builds its utilities from the injected time provider, so injection must be done
            // before Init runs.
            SocialSystemProfileUtils profileUtils = new SocialSystemProfileUtils(timeProvider);

            for(int i = 0; i < 100; i++) {
                // Profile ids are the strings "0" through "99".
                string id = i.ToString();
                friends.Add(profileUtils.GetFakeProfile(id));
            }

            // The order comes entirely from profileUtils.Compare.
            friends.Sort(profileUtils.Compare);

            return friends;
        }

        public override void Hide() {
            base.Hide();

            System.GC.Collect();
        }
    }
}
