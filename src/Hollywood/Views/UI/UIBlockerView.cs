/*
 * UIView that overrides its editor widget update to do nothing.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.UI
{
    public class UIBlockerView : UIView
    {
        public override void EditorUpdateWidgets() { }
    }
}
