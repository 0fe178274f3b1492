/*
 * Plain holder of a title and a description string, with no behaviour.
 */
namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class SidebarDetailsData
	{
		public string title;
		public string description;
	}
}
