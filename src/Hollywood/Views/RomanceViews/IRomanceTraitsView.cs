/*
 * Declares a traits view that accepts a whole list or a single item and has an OnViewDestroy
 * event.
 */
using System;
using System.Collections.Generic;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceTraitsView
    {
        event Action OnViewDestroy;

        void SetItems(IList<RomanceTraitItemData> items);
        void SetItem(RomanceTraitItemData item);
    }
}
