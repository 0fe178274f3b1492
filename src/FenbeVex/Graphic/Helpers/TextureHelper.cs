/*
 * Copies a RenderTexture's pixels into a new CPU-side Texture2D, which the caller then owns.
 */
using UnityEngine;

namespace FenbeVex.Graphic.Helpers
{
    public static class TextureHelper
    {
        public static Texture2D GetRTPixels(RenderTexture rt)
        {
            var oldRt = RenderTexture.active;
            RenderTexture.active = rt;
            Texture2D tex = new Texture2D(rt.width, rt.height);
            // ReadPixels reads from RenderTexture.active, so the target is swapped in here and the
            // previous one is restored afterwards.
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            tex.Apply();
            RenderTexture.active = oldRt;
            return tex;
        }
    }
}
