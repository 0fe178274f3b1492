/*
 * Shares one details view: Lock returns an id, and HideView takes one, defaulting to 0.
 */
using Hollywood.Views.QuestsViews.Sidebar.Quests;

namespace FenbeVex.Core.UI
{
    public interface ISidebarSharedDetails< DataType>
    {
        ISidebarDetailsView<DataType> GetView();
        void HideView(int lockId = 0);
        int Lock();
        void SetPrefab(QuestSidebarDetailsItem detailsPrefab);
        void SetPath(string path);
    }
}
