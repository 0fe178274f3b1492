/*
 * Exposes the BoxCollider2D that RequireComponent guarantees on this object through Collider,
 * which is assigned once in Awake.
 */
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Common
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class SceneInfo : MonoBehaviour
    {
        public BoxCollider2D Collider { get; private set; }

        private void Awake()
        {
            Collider = this.As<BoxCollider2D>();
        }
    }
}
