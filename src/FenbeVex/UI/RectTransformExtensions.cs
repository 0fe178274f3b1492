/*
 * Each method writes normalised 0–1 values directly onto the RectTransform it extends.
 */
using UnityEngine;

namespace FenbeVex.UI
{
    public enum AnchorPresets
    {
        MiddleCenter
    }

    public enum PivotPresets
    {
        MiddleLeft,
        MiddleRight
    }

    /// <summary>
    /// Sets a RectTransform's anchors or pivot to a named preset.
    /// </summary>
    public static class RectTransformExtensions
    {
        /// <summary>
        /// Ignores preset: both anchors always go to the centre (0.5, 0.5).
        /// </summary>
        public static void SetAnchor(this RectTransform source, AnchorPresets preset)
        {
            source.anchorMin = new Vector2(0.5f, 0.5f);
            source.anchorMax = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// MiddleLeft gives pivot (0, 0.5); any other value, so MiddleRight, gives (1, 0.5).
        /// </summary>
        public static void SetPivot(this RectTransform source, PivotPresets preset)
        {
            source.pivot = new Vector2(preset == PivotPresets.MiddleLeft ? 0f : 1f, 0.5f);
        }
    }
}
