/*
 * Base class for list layouts: it stores the viewport size, item size, spacing, padding and the
 * data source, and leaves positioning, visible range and canvas size to subclasses. Setting
 * ViewportSize or ItemSize calls the subclass's CalculateParameters right away. ItemSpacing and
 * Padding only store their values. So if a subclass's parameters depend on spacing or padding, set
 * those before the size that triggers the recalculation.
 */
using UnityEngine;

namespace FenbeVex.Controls.ListView
{
    /// <summary>
    /// Base of the list layouts: holds the sizes and recalculates the subclass's parameters when
    /// the viewport or item size changes.
    /// </summary>
    public abstract class MZListViewLayout<ItemDataType> : IMZListViewLayout
    {
        protected IMZListViewDataSource<ItemDataType> dataSource;
        /// <summary>
        /// The starting value handed to GetCanvasSize; nothing in this class writes it, so it stays
        /// zero unless a subclass sets it.
        /// </summary>
        protected Vector2 canvasSize;
        protected Vector2 viewportSize;
        protected Vector2 itemSpace;
        protected Vector2 itemSize;
        /// <summary>
        /// Starts as an empty offset rather than null, so subclasses can read it without a null
        /// check.
        /// </summary>
        protected RectOffset padding = new RectOffset();

        protected MZListViewLayout(IMZListViewDataSource<ItemDataType> dataSource)
        {
            this.dataSource = dataSource;
        }

        public Vector2 CanvasSize
        {
            get
            {
                Vector2 size = canvasSize;
                // The subclass receives the stored canvasSize by ref and may adjust it; the
                // returned value is a copy, so the stored field is not changed.
                GetCanvasSize(ref size);
                return size;
            }
        }

        public Vector2 ViewportSize
        {
            get { return viewportSize; }
            set
            {
                viewportSize = value;
                CalculateParameters();
            }
        }

        public Vector2 ItemSpacing
        {
            get { return itemSpace; }
            // Stores only; no recalculation happens until ViewportSize or ItemSize is set.
            set { itemSpace = value; }
        }

        public Vector2 ItemSize
        {
            get { return itemSize; }
            set
            {
                itemSize = value;
                CalculateParameters();
            }
        }

        public RectOffset Padding
        {
            get { return padding; }
            set { padding = value; }
        }

        /// <summary>
        /// Subclasses write the first and last indices shown for the given scroll offset.
        /// </summary>
        public abstract void GetVisibleRange(Vector2 scrollOffset, ref int firstIndex, ref int lastIndex);

        public abstract void GetItemPosition(int index, ref Vector3 position);

        public abstract void GetCanvasSize(ref Vector2 size);

        protected abstract void CalculateParameters();
    }
}
