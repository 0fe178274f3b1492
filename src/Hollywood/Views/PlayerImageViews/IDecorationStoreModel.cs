/*
 * Model behind a decoration store: it keeps the selected item and current location, lists items
 * per string item type, and reports where new items are.
 */
using System.Collections.Generic;
using Hollywood.Views.DecorationViews;
using FenbeVex.LocationSystem;

namespace Hollywood.Views.PlayerImageViews
{
    public interface IDecorationStoreModel
    {
        DecorationStoreItem SelectedItem { get; }
        bool IsHomeOffice { get; }
        LocationConfig CurrentLocation { get; }
        void SelectItem(DecorationStoreItem item);
        bool CategoryHasNewItems(string itemType);
        IEnumerable<DecorationStoreItem> GetItemsList(string itemType);
        bool HasNewItems();
    }
}
