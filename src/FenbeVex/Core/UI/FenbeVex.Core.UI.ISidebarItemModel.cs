/*
 * Disposable sidebar model pairing item data with its details data.
 */
using System;

namespace FenbeVex.Core.UI
{
    public interface ISidebarItemModel< ItemDataType, DetailDataType> : IDisposable
    {
        ItemDataType ItemData { get; }

        DetailDataType DetailsData { get; }
    }
}
