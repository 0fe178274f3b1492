/*
 * Soft UI shadow for an Image: the vertex stream is drawn nine times in the shadow color, once at
 * effectDistance and eight times shifted by blurSpread around it, keeping the original vertices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/Soft Shadow",3)]
[RequireComponent (typeof(Image))]
public class ImageSoftShadow : Shadow {

    [SerializeField]
    private float m_BlurSpread = 1;
    [SerializeField]
    private bool m_OnlyInitialCharactersDropShadow = true;

    protected ImageSoftShadow() { }

    public float blurSpread
    {
        get { return m_BlurSpread; }
        set
        {
            m_BlurSpread = value;
            // Marking the vertices dirty makes the graphic rebuild and run ModifyMesh again with
            // the new spread.
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public bool onlyInitialCharactersDropShadow
    {
        get { return m_OnlyInitialCharactersDropShadow; }
        set
        {
            m_OnlyInitialCharactersDropShadow = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        // An inactive effect leaves the mesh unchanged.
        if (!IsActive())
            return;

        var list = new List<UIVertex>();
        vh.GetUIVertexStream(list);

        var start = 0;
        var end = list.Count;

        // With onlyInitialCharactersDropShadow set, a copy of the whole stream gets shadowed.
        var verticesToBeDroppedShadows = end;

        var listWithSelectedElements = new List<UIVertex>();

        if (onlyInitialCharactersDropShadow)
        {
            // This range spans the whole stream, so the flag yields a separate copy, while the
            // other branch works on list itself.
            listWithSelectedElements = list.GetRange(end - verticesToBeDroppedShadows, verticesToBeDroppedShadows );
        }
        else
        {
            listWithSelectedElements = list;
        }

        var actualColor = effectColor;

        //start location
        start = 0;
        //end location
        end = listWithSelectedElements.Count;

        ApplyShadowZeroAlloc(listWithSelectedElements, actualColor, start, listWithSelectedElements.Count, effectDistance.x,
            effectDistance.y);

        // Eight passes, one per offset around the centre; with blurSpread 1 and effectDistance
        // (1,-1) the offsets run from (0,-2) to (2,0).
        for (var x = -1; x <= 1; x++)
        {
            for (var y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0)
                    continue;

                // Each pass starts where the last one ended and runs to the current list end, so
                // it works on the vertices the previous pass appended.
                start = end;
                end = listWithSelectedElements.Count;

                ApplyShadowZeroAlloc(listWithSelectedElements, actualColor, start,
                    listWithSelectedElements.Count, effectDistance.x + x * blurSpread, effectDistance.y + y * blurSpread);
            }
        }
       
        if (onlyInitialCharactersDropShadow)
        {
            // The last stretch, as long as the original stream, is dropped and the untouched
            // original list appended in its place.
            listWithSelectedElements.RemoveRange(listWithSelectedElements.Count - verticesToBeDroppedShadows, verticesToBeDroppedShadows);
            listWithSelectedElements.AddRange(list);
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(listWithSelectedElements);
    }
}
