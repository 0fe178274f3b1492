using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Common.Parallax
{
    /// <summary>
    /// Moves background layers by their share of the camera's movement since Reset, which gives depth.
    /// </summary>
    public class ParallaxCamera : MonoBehaviour
    {
        [Serializable]
        public class Layer
        {
            public Transform transform;
            public float factor;
            [NonSerialized]
            public Vector3 origin;
        }

        [SerializeField]
        private List<Layer> layers = new List<Layer>();

        private Vector3 startPosition;

        /// <summary>
        /// Takes the camera's and the layers' positions as the new rest positions (after a scene opens).
        /// </summary>
        public void Reset()
        {
            startPosition = transform.position;
            foreach (Layer layer in layers)
            {
                if (layer.transform != null)
                {
                    layer.origin = layer.transform.position;
                }
            }
        }

        /// <summary>
        /// Puts the layers where the camera's new position needs them at once, after a move within the scene.
        /// </summary>
        public void MoveParallaxAfterTransition()
        {
            LateUpdate();
        }

        private void LateUpdate()
        {
            Vector3 delta = transform.position - startPosition;
            foreach (Layer layer in layers)
            {
                if (layer.transform != null)
                {
                    layer.transform.position = layer.origin + new Vector3(delta.x * layer.factor, delta.y * layer.factor, 0);
                }
            }
        }
    }
}
