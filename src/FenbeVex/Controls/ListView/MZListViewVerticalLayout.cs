/*
 * Stacks items in a single column by index. It derives the canvas height, item positions and
 * visible range from the item height, vertical spacing and padding.
 */
using System;
using UnityEngine;
namespace FenbeVex.Controls.ListView
{
    public class MZListViewVerticalLayout<ItemDataType> : MZListViewLayout<ItemDataType>
    {
        private int itemHeight;
        public MZListViewVerticalLayout(IMZListViewDataSource<ItemDataType> dataSource)
            : base(dataSource)
        {
        }
        public override void GetCanvasSize(ref Vector2 size)
        {
            int count = dataSource.Count;
            float spaceCount = count <= 1 ? 0 : ((count - 1) * itemSpace.y);
            size.x = canvasSize.x;
            size.y = count * itemHeight + spaceCount + padding.top + padding.bottom;
        }
        public override void GetItemPosition(int index, ref Vector3 position)
        {
            // Every item shares the same x, taken from the right padding.
            position.x = padding.right; 
            // Index 3, with height 40 and spacing 5 over a bottom padding of 8, sits at 3 * 45 + 8
            // = 143.
            position.y = index * (itemHeight + itemSpace.y) + padding.bottom;
        }
        public override void GetVisibleRange(Vector2 scrollOffset, ref int firstIndex, ref int lastIndex)
        {
            // The two negations make the range grow with scrollOffset.y: an offset of 90, with
            // items 45 apart, gives first index 2.
            float offset = -scrollOffset.y;
            float itemAreaHeight = itemHeight + itemSpace.y;
            firstIndex = Math.Max(0, (int)(-offset / itemAreaHeight));
            lastIndex = Math.Min(dataSource.Count, Mathf.CeilToInt((ViewportSize.y - offset) / itemAreaHeight)) - 1;
        }
        protected override void CalculateParameters()
        {
            canvasSize = new Vector2(viewportSize.x, 0);
            itemHeight = (int)ItemSize.y;
        }
    }
}
