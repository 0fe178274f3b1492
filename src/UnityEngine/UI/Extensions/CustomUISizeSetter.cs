/*
 * Sets a GridLayoutGroup's cell height once in Awake, using iPadY or iPhoneY depending on
 * AspectRatioUtils.IsIPad, while keeping the cell width. It then disables itself.
 */
using FenbeVex.Utilities;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class CustomUISizeSetter : MonoBehaviour
    {
        public LayoutGroup layout;

        public float iPhoneY;
        public float iPadY;

        void Awake()
        {
            if (layout == null)
            {
                // With no layout assigned, nothing changes and the component stays enabled.
                return;
            }

            var aspectRatioUtils = new AspectRatioUtils();
            if (layout is GridLayoutGroup)
            {
                if (aspectRatioUtils.IsIPad)
                {
                    ((layout as GridLayoutGroup).cellSize) = new Vector2((layout as GridLayoutGroup).cellSize.x, iPadY);
                }
                else
                {
                    ((layout as GridLayoutGroup).cellSize) = new Vector2((layout as GridLayoutGroup).cellSize.x, iPhoneY);
                }
            }

            // Reached for any assigned layout; a layout that is not a GridLayoutGroup is left
            // unchanged.
            enabled = false;
        }
    }
}
