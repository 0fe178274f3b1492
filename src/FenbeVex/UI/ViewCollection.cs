/*
 * Builds one child item per data element. SetData destroys the existing children, clones
 * templatePrefab under this transform for each element, hands the element to the item's SetData,
 * then calls InitItem with its index so subclasses can adjust it. An empty list leaves no
 * children.
 */
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.UI
{
    public abstract class ViewCollectionItem<DataType> : MonoBehaviour where DataType : class
    {
        public abstract void SetData(DataType data);
    }

    public class ViewCollection<DataType, PrefabType> : MonoBehaviour
        where DataType : class
        where PrefabType : ViewCollectionItem<DataType>
    {
        [SerializeField] PrefabType templatePrefab = null;

        public void SetData(IList<DataType> dataList)
        {
            transform.RemoveChildren();

            for (int i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                var obj = Instantiate(templatePrefab, transform);
                obj.SetData(data);
                InitItem(i, obj);
            }
        }

        protected virtual void InitItem(int index, PrefabType item)
        {
        }
    }

}
