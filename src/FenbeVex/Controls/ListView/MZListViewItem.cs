/*
 * Base component for a list row: subclasses display one data value, and ResetItem does nothing
 * unless overridden.
 */
using UnityEngine;
namespace FenbeVex.Controls.ListView
{
    public abstract class MZListViewItem<DataType> : MonoBehaviour
    {
        public abstract void SetData(DataType data);

        public virtual void ResetItem()
        {
        }
    }
}
