/*
 * MonoBehaviour holding a serialized ResourcesStatus reference; its Start is empty.
 */
using UnityEngine;

namespace FenbeVex.Core.QuateVel.View
{
    public class TabViewGeneral : MonoBehaviour
    {
        [SerializeField]
        private ResourcesStatus resStatus;
        private void Start()
        {
        }
    }
}
