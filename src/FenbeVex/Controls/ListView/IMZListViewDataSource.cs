/*
 * Declares an indexed list data source with Count, GetItem, an Update call and an OnUpdate event.
 */
using System;

namespace FenbeVex.Controls.ListView
{
    public interface IMZListViewDataSource<ItemType>
    {
        event Action OnUpdate;

        int Count { get; }

        ItemType GetItem(int index);

        void Update();
    }
}
