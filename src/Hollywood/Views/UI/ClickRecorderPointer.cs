/*
 * UI view that overrides the editor widget update to do nothing.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Hollywood.Views.UI
{
	public class ClickRecorderPointer : UIView
	{
        public override void EditorUpdateWidgets()
        {
        }
    }
}
