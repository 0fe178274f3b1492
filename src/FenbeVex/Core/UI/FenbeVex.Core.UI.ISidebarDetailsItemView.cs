/*
 * Exposes a sidebar detail's frame size and transform; arrow position and active state are
 * write-only.
 */
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public interface ISidebarDetailsItemView
    {
        Vector2 FrameRect { get; }
        RectTransform MyRectTransform { get; }
        float ArrowPosition { set; }
        bool Active { set; }

    }
}
