/*
 * A sidebar detail view that is initialised, reset and filled with typed data.
 */
namespace FenbeVex.Core.UI
{
    public interface ISidebarDetailsView<DataType>: ISidebarDetailsItemView
    {
        void Init();

        void Reset();

        void SetData(DataType data);
    }
}
