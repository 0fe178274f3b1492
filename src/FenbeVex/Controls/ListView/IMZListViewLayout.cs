/*
 * Declares list view geometry. It covers viewport, spacing, item size and padding settings, plus
 * queries for the visible index range, item positions and canvas size.
 */
using UnityEngine;

namespace FenbeVex.Controls.ListView
{
    public interface IMZListViewLayout
    {
        Vector2 CanvasSize { get; }
        Vector2 ViewportSize { get; set; }
        Vector2 ItemSpacing { get; set; }
        Vector2 ItemSize { get; set; }
        RectOffset Padding { get; set; }

        /// <summary>
        /// Results come back through ref arguments, so callers pass existing variables to receive
        /// the first and last visible indices.
        /// </summary>
        void GetVisibleRange(Vector2 scrollOffset, ref int firstIndex, ref int lastIndex);
        void GetItemPosition(int index, ref Vector3 position);
        void GetCanvasSize(ref Vector2 size);
    }
}
