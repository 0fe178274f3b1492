/*
 * Plain holder for position, rotation and scale, defaulting to the identity transform.
 */
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public class MZTransform
    {
        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = Vector3.one;
    }
}
