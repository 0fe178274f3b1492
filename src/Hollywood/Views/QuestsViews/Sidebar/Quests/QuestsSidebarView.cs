/*
 * Holds the quest sidebar items under sidebarsPanel. At runtime UpdateWidgets clears that panel.
 * In the editor, EditorUpdateWidgets refills it with three QuestSidebarViewItem previews shown
 * through the widget manager, each of which then refreshes its own widgets.
 */
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public class QuestsSidebarView : UIView
    {

        public Transform sidebarsPanel;

        [Inject]
        private IWidgetManager widgetManager;


        public override void Init()
        {
            base.Init();
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            if (sidebarsPanel != null)
            {
                sidebarsPanel.RemoveChildren();
            }
        }

        public override void EditorUpdateWidgets()
        {
            base.EditorUpdateWidgets();
            // Clearing first keeps repeated editor refreshes from stacking previews.
            sidebarsPanel.RemoveChildren();

            for (int i = 0; i < 3; i++)
            {
                var item = widgetManager.Show<QuestSidebarViewItem>(sidebarsPanel, false, false, false, false);
                item.EditorUpdateWidgets();
            }
        }
    }
}
