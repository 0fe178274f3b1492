/*
 * Keeps one item view per data source entry, each made from a prefab, and places it with a
 * horizontal or vertical layout. Assigning DataSource unhooks the old source and builds a fresh
 * layout from the current layoutType, itemSpacing and itemSize. It then subscribes Refresh to the
 * source's OnUpdate and refreshes once. Refresh trims or grows the item list to the source's
 * Count, destroying from the end or instantiating under content. It then hands each item its data
 * and a layout position and activates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Controls.ListView
{
    /// <summary>
    /// A list of item views made from a prefab, one per data source entry, placed by the layout;
    /// it rebuilds whenever the data source reports an update.
    /// </summary>
    public class MZListView<ItemType, DataType> : MonoBehaviour where ItemType : MZListViewItem<DataType>
    {
        [SerializeField] protected ItemType itemPrefab;
        [SerializeField] protected RectTransform content;
        /// <summary>
        /// Read only when DataSource is assigned, so changing it later has no effect until the data
        /// source is set again.
        /// </summary>
        [SerializeField] protected MZListViewLayoutType layoutType = MZListViewLayoutType.Vertical;
        [SerializeField] protected Vector2 itemSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 itemSpacing;

        protected readonly List<ItemType> items = new List<ItemType>();
        private IMZListViewDataSource<DataType> dataSource;
        private MZListViewLayout<DataType> layout;

        public IMZListViewDataSource<DataType> DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource != null)
                {
                    // Unhooks the previous source so its updates no longer rebuild this list.
                    dataSource.OnUpdate -= Refresh;
                }
                dataSource = value;
                if (dataSource == null)
                {
                    // With no source, Refresh sees a count of zero and destroys every item; the
                    // old layout is left in place but not used because no items remain.
                    Refresh();
                    return;
                }
                layout = layoutType == MZListViewLayoutType.Horizontal
                    ? (MZListViewLayout<DataType>)new MZListViewHorizontalLayout<DataType>(dataSource)
                    : new MZListViewVerticalLayout<DataType>(dataSource);
                // Spacing is stored before ItemSize, because only the ItemSize setter triggers the
                // layout's recalculation; set the other way round, that recalculation would not
                // see the new spacing.
                layout.ItemSpacing = itemSpacing;
                layout.ItemSize = itemSize;
                dataSource.OnUpdate += Refresh;
                Refresh();
            }
        }

        public IList<ItemType> Items
        {
            get { return items; }
        }

        protected virtual void SetupItem(ItemType item, DataType data)
        {
            item.SetData(data);
        }

        private void Refresh()
        {
            int count = dataSource == null ? 0 : dataSource.Count;
            Transform parent = content != null ? (Transform)content : transform;
            // Removes from the end, so the surviving items keep their indices; for example, going
            // from a count of 5 to 3 destroys items 4 and then 3.
            while (items.Count > count)
            {
                Destroy(items[items.Count - 1].gameObject);
                items.RemoveAt(items.Count - 1);
            }
            // With no prefab the list stops growing and can stay shorter than Count; the loop
            // below then covers only the existing items.
            while (items.Count < count && itemPrefab != null)
            {
                items.Add(Instantiate(itemPrefab, parent, false));
            }
            // The same variable is passed by ref to every GetItemPosition call, starting from
            // zero; each item gets whatever the layout leaves in it.
            var position = Vector3.zero;
            for (int i = 0; i < items.Count; i++)
            {
                // SetupItem is virtual, so subclasses can do more than the default SetData.
                SetupItem(items[i], dataSource.GetItem(i));
                layout.GetItemPosition(i, ref position);
                items[i].transform.localPosition = position;
                // Activated here in case the prefab or an earlier state left the item inactive.
                items[i].gameObject.SetActive(true);
            }
        }
    }
}
