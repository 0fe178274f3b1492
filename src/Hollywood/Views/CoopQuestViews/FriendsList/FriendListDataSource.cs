/*
 * Wraps each social profile in a FriendsListData item and serves the items to a list view, with an
 * optional name filter. The full list is kept in `data`, and `currentData` is either that same
 * list or a filtered copy of it. Count and GetItem read `currentData`, but EnableSelection walks
 * every item in `data`, so hidden rows are updated too. Changing the filter, or calling Update,
 * raises OnUpdate so the view can redraw.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Utilities;
using FenbeVex.Controls.ListView;

namespace Hollywood.Views.CoopQuestViews.FriendsList
{
    public class FriendListDataSource : IMZListViewDataSource<FriendsListData>
    {
        private readonly IList<FriendsListData> data;
        /// <summary>
        /// Points at `data` itself while no filter is active; GetItem indexes refer to this list,
        /// so a given index can name a different friend after filtering.
        /// </summary>
        private IList<FriendsListData> currentData;
        private bool isSelectionEnabled;

        public FriendListDataSource(IList<SocialSystemProfile> profiles,
            SocialSystemProfileUtils utils, FriendListItem.FriendSelectorWidgetType widgetType)
        {
            data = new List<FriendsListData>();
            foreach (var profile in profiles)
            {
                data.Add(new FriendsListData(profile, utils, widgetType));
            }

            currentData = data;
        }

        public event Action OnUpdate;

        public int Count
        {
            get { return currentData.Count; }
        }

        /// <summary>
        /// Returns early when the flag is unchanged. An unavailable item always gets false, and a
        /// selected available item always gets true so it can still be unchecked. Every other item
        /// follows the flag: disabling selection with one friend checked leaves only that row
        /// enabled.
        /// </summary>
        public void EnableSelection(bool value)
        {
            if (value == isSelectionEnabled)
                return;

            isSelectionEnabled = value;

            foreach (var itemData in data)
            {
                if (!itemData.IsAvailable || itemData.IsSelected)
                {
                    itemData.EnableSelection(itemData.IsAvailable);
                }
                else
                {
                    itemData.EnableSelection(isSelectionEnabled);
                }
            }
        }

        public FriendsListData GetItem(int index)
        {
            return currentData[index];
        }

        public void FilterItemsByName(string pattern)
        {
            // An empty pattern restores the full list; otherwise matching is a case-insensitive
            // substring test, so "an" keeps "Anna" and "Dan".
            currentData = pattern.Length > 0 ? data.FindAll(x => x.Name.IndexOf(pattern, StringComparison.InvariantCultureIgnoreCase) != -1) : data;
            Update();
        }

        public void Update()
        {
            OnUpdate.Dispatch();
        }
    }
}
