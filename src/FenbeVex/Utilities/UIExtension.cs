/*
 * UI helpers. One fires a synthetic pointer click on a GameObject through the current EventSystem.
 * The other builds a TweenTask that fades the alpha of every MaskableGraphic and SpriteRenderer
 * under a transform. ColorTask first sets every renderer it found to the from alpha. It then gives
 * the tween a callback that writes alpha to that same captured list and keeps each renderer's RGB.
 */
using System.Collections.Generic;
using FenbeVex.Utilities.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenbeVex.Utilities
{
    public static class UIExtension
    {
        /// <summary>
        /// The click goes only to this object's own click handlers; it does not bubble up to
        /// parents.
        /// </summary>
        public static void SimulateOnClick(this GameObject gameObject)
        {
            var clickData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(gameObject, clickData, ExecuteEvents.pointerClickHandler);
        }

        public static void ColorTask(this Transform tr, float from, float to, out TweenTask colorTask)
        {
            List<object> renderers = new List<object>();
            // GetComponentsInChildren includes the transform's own object and by default skips
            // inactive children. The list is fixed here, so renderers added later are not faded.
            var graphics = tr.GetComponentsInChildren<MaskableGraphic>();
            var sprites = tr.GetComponentsInChildren<SpriteRenderer>();
            renderers.AddRange(graphics);
            renderers.AddRange(sprites);
            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i] is MaskableGraphic)
                {
                    var g = (MaskableGraphic)renderers[i];
                    Color targetColor = g.color;
                    targetColor.a = from;
                    if (g != null)
                    {
                        g.color = targetColor;
                    }
                }
                else if (renderers[i] is SpriteRenderer)
                {
                    var g = (SpriteRenderer)renderers[i];
                    Color targetColor = g.color;
                    targetColor.a = from;
                    if (g != null)
                    {
                        g.color = targetColor;
                    }
                }
            }

            // The callback writes the value x as each renderer's alpha. The `is` test still
            // matches a destroyed Unity object, so the != null checks skip renderers destroyed
            // while the tween runs.
            colorTask = new TweenTask(from, to, x =>
            {
                for (int i = 0; i < renderers.Count; i++)
                {
                    if (renderers[i] is MaskableGraphic)
                    {
                        var g = (MaskableGraphic)renderers[i];
                        if (g != null)
                        {
                            Color targetColor = g.color;
                            targetColor.a = x;
                            if (g != null)
                            {
                                g.color = targetColor;
                            }
                        }
                    }
                    else if (renderers[i] is SpriteRenderer)
                    {
                        var g = (SpriteRenderer)renderers[i];
                        if (g != null)
                        {
                            Color targetColor = g.color;
                            targetColor.a = x;
                            if (g != null)
                            {
                                g.color = targetColor;
                            }
                        }
                    }
                }
            });
        }
    }
}
