/*
 * Marks the store screen as a UI view that adds no members of its own.
 */
using FenbeVex.Core.UI;

namespace FenbeVex.Store
{
    public interface IStoreView : IUIView
    {
    }
}
