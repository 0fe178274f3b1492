/*
 * Lays items out in a single row of equal width. It sizes the scroll canvas, places each item by
 * its index, and works out which indices a scroll offset shows.
 */
using System;
using UnityEngine;
namespace FenbeVex.Controls.ListView
{
    public class MZListViewHorizontalLayout<ItemDataType> : MZListViewLayout<ItemDataType>
    {
        private int itemWidth;
        public MZListViewHorizontalLayout(IMZListViewDataSource<ItemDataType> dataSource)
            : base(dataSource)
        {
        }
        public override void GetCanvasSize(ref Vector2 size)
        {
            int count = dataSource.Count;
            float spaceCount = count <= 1 ? 0 : ((count - 1) * itemSpace.x);
            size.y = canvasSize.y;
            // Five items 100 wide, with spacing 10 and padding 8 on each side, give 500 + 40 + 16
            // = 556.
            size.x = count * itemWidth + spaceCount + padding.left + padding.right;
        }
        public override void GetItemPosition(int index, ref Vector3 position)
        {
            position.x = index * (itemWidth + itemSpace.x) + padding.left;
            position.y = padding.top;
        }
        public override void GetVisibleRange(Vector2 scrollOffset, ref int firstIndex, ref int lastIndex)
        {
            float offset = scrollOffset.x;
            float itemAreaWidth = itemWidth + itemSpace.x;
            firstIndex = Math.Max(0, (int)(-offset / itemAreaWidth));
            // An offset of -250, with items 110 apart and a 300-wide viewport, gives first 2 and
            // last ceil(550 / 110) - 1 = 4, capped at Count - 1; padding is ignored here.
            lastIndex = Math.Min(dataSource.Count, Mathf.CeilToInt((ViewportSize.x - offset) / itemAreaWidth)) - 1;
        }
        protected override void CalculateParameters()
        {
            canvasSize = new Vector2(0, viewportSize.y);
            itemWidth = (int)ItemSize.x;
        }
    }
}
