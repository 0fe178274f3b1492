/*
 * Sets the render queue on the shared material of every renderer under a transform, itself
 * included, so all users of those materials change.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace FenbeVex.Utilities
{
    public class RenderQueueSetter : Injectable, IUtility
    {

        public void SetRenderQueue(Transform transform, int renderQueue = 2002)
        {
            var renderers = transform.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                renderer.sharedMaterial.renderQueue = renderQueue;
            }
        }
    }
}
