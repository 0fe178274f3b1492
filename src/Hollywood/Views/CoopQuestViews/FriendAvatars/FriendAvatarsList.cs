/*
 * Binds the generic list view to friend avatar cells and their data.
 */
using FenbeVex.Controls.ListView;

namespace Hollywood.Views.CoopQuestViews.FriendAvatars  {
    
    public class FriendAvatarsList : MZListView<FriendAvatarsItem, FriendAvatarData> {
    }
}
