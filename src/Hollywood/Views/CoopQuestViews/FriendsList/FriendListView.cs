/*
 * A friends list view that builds a FriendListDataSource from social profiles, keeps SelectedItems
 * in step with row clicks, and forwards gift clicks as OnGiftClicked. Init must run before
 * FilterItemsByName or EnableSelection, because it creates the data source and injects the
 * services used to format profile data. UpdateDataSource swaps in a new source and starts an empty
 * selection.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Controls.ListView;
using FenbeVex.Core.SocialSystem;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine.Events;

namespace Hollywood.Views.CoopQuestViews.FriendsList
{
    public class FriendListView : MZListView<FriendListItem, FriendsListData>, Injectable
    {
        /// <summary>
        /// Filled by this.Inject() in Init; UpdateDataSource uses them without injecting again.
        /// </summary>
        [Inject] private ITimeProvider timeProvider;
        [Inject] private ITimeFormatter timeFormatter;
        [Inject] private ILocalizationManager localizationManager;
        
        public event Action OnSelect;
        public event Action<FriendsListData> OnGiftClicked;
        public IList<FriendsListData> SelectedItems { get; private set; }
        
        private IList<SocialSystemProfile> invitableFriends;
        private FriendListDataSource friendListDataSource;

        public void Init(IList<SocialSystemProfile> friends, FriendListItem.FriendSelectorWidgetType type)
        {
            this.Inject();
            SelectedItems = new List<FriendsListData>();
            var utils = new SocialSystemProfileUtils(timeProvider, timeFormatter, localizationManager);
            friendListDataSource = new FriendListDataSource(friends, utils, type);
            DataSource = friendListDataSource;
        }

        private void OnDestroy()
        {
            OnSelect = null;
            GC.Collect();
        }

        protected override void SetupItem(FriendListItem item, FriendsListData data)
        {
            // Rows are reused, so the previous data's click closure is dropped first. Without
            // this, one click would also toggle the friend the row showed before.
            item.ResetItem();
            base.SetupItem(item, data);
            item.OnValueChanged += () =>
            {
                // Flips the selection and mirrors it in SelectedItems. Update then reaches SetData
                // with the same object, and that redraws the checkbox.
                data.Select(!data.IsSelected);

                if (data.IsSelected)
                    SelectedItems.Add(data);
                else
                    SelectedItems.Remove(data);

                DataSource.Update();
                OnSelect.Dispatch();
            };
            // OnGiftClicked is not cleared by ResetItem, so the handler is removed before it is
            // added again to keep a reused row at one subscription.
            item.OnGiftClicked -= OnGiftClickedHandler;
            item.OnGiftClicked += OnGiftClickedHandler;
        }

        public void FilterItemsByName(string pattern)
        {
            friendListDataSource.FilterItemsByName(pattern);
        }

        public void EnableSelection(bool value)
        {
            friendListDataSource.EnableSelection(value);
            // The data source's EnableSelection raises no event, so the refresh is triggered here.
            DataSource.Update();
        }

        public void UpdateDataSource(IList<SocialSystemProfile> friends,
            FriendListItem.FriendSelectorWidgetType type)
        {
            SelectedItems = new List<FriendsListData>();
            var utils = new SocialSystemProfileUtils(timeProvider, timeFormatter, localizationManager);
            friendListDataSource = new FriendListDataSource(friends, utils, type);
            DataSource = friendListDataSource;
        }
        
        private void OnGiftClickedHandler(FriendsListData data)
        {
            OnGiftClicked.Dispatch(data);
        }
    }
}
