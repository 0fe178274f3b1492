/*
 * Declares a group view that holds pin views, with an item count, adding or removing one view, and
 * removing all views.
 */
namespace FenbeVex.Game.DynamicPins
{
    public interface IPinGroupView
    {
        int ItemsCount { get; }
        void AddItem(IDynamicPinView pinView);
        void RemoveItem(IDynamicPinView pinView);
        void RemoveAll();
    }
}
