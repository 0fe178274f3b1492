/*
 * Keeps a camera rendering into a RenderTexture that is shown by the sibling RawImage and sized to
 * the element's rect in whole pixels. The texture is recreated whenever the integer rect size
 * changes to a positive value.
 */
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class RenderFromCamera : MonoBehaviour
{
    public Camera sourceCamera;

    public RenderTextureFormat renderTextureFromat;

    private RenderTexture renderTexture;

    int width, height;

    void OnRectTransformDimensionsChange()
    {
        var rect = transform as RectTransform;
        var realRect = rect.rect;
        var w = (int)realRect.width;
        var h = (int)realRect.height;
        if (width == w && height == h)
        {
            return;
        }

        // A zero or negative size, for example from a collapsed layout, leaves the previous
        // texture in place.
        if (w <= 0 || h <= 0)
        {
            return;
        }

        width = w;
        height = h;
        SetupTexture(width, height);
    }

    void SetupTexture(int width, int height)
    {
        var display = GetComponent<RawImage>();
        if (renderTexture != null)
        {
            // Both the camera and the image are detached before the old texture is destroyed.
            sourceCamera.targetTexture = null;
            display.texture = null;
            DestroyImmediate(renderTexture);
        }

        renderTexture = new RenderTexture(width, height, 24, renderTextureFromat);
        sourceCamera.targetTexture = renderTexture;
        display.texture = renderTexture;
    }
}
