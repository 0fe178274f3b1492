/*
 * Reuses GameObjects: PooledObject hands back the first inactive item of a caller's list or else
 * clones the given object under the pool and adds it to that list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Utilities
{
    public class ObjectPool : MonoBehaviour
    {
        public static ObjectPool instance;

        private void Awake()
        {
            // The last pool to wake becomes the shared instance.
            instance = this;
        }

        public GameObject GetPooledObject (ref GameObject obj)
        {
            var objTmp = obj;

            return objTmp;
        }

        public void PooledObject (ref GameObject go, ref List<GameObject> list, bool checkName = false)
        {
            var count = list.Count;
            for (int  i = 0; i < count; ++i) {
                if (list [i].activeInHierarchy == false) {
                    // With checkName set, an inactive item counts only if its name equals go's;
                    // the found object is returned as is, still inactive.
                    if (checkName == false) {
                        go = list[i];
                        return;
                    } else {
                        if (go.name == list[i].name) {
                            go = list[i];
                            return;
                        }
                    }
                }
            }
            
            // プールになかったので生成
            go = Instantiate(go) as GameObject;
            // Dropping the clone suffix lets later name checks match the source's name.
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.transform.parent = this.transform;
            
            list.Add(go);
        }
    }
}
