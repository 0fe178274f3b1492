/*
 * Three list view layouts: Cell, Horizontal and Vertical; Cell is the zero default.
 */
namespace FenbeVex.Controls.ListView
{
    public enum MZListViewLayoutType
    {
        Cell,
        Horizontal,
        Vertical
    }
}
