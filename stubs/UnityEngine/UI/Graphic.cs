// Stand-in for the engine's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Image, RawImage, Text, the mesh types
// (VertexHelper, UIVertex) and mesh effects (BaseMeshEffect, Shadow). Nothing is drawn; the components keep their state.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultGraphicMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        // Without a material of its own, a graphic uses the shared default one, as the engine does.
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                // The default material here has no shader; Unity's graphics share the canvas
                // default material, which uses the built-in UI shader.
                if (defaultGraphicMaterial == null) defaultGraphicMaterial = new Material((Shader)null) { name = "Default UI Material" };
                return defaultGraphicMaterial;
            }
            set { m_Material = value; }
        }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Nothing is drawn, so there is no mesh or material to rebuild.
        public virtual void SetAllDirty() { SetVerticesDirty(); }
        /// <summary>
        /// Empty here: Unity's Graphic registers itself with the canvas update registry for a mesh
        /// rebuild, which is where mesh effects such as Shadow get ModifyMesh, and raises its
        /// dirty-vertices callback.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_PreserveAspect;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }

        // The rect takes the size of the sprite.
        public override void SetNativeSize()
        {
            var s = m_Sprite;
            var rt = rectTransform;
            if (s == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            // Takes the sprite rect in pixels as the size; Unity's Image divides it by its
            // pixels-per-unit and does this only for simple and filled image types.
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            SetAllDirty();
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] bool m_RichText = true;
        [SerializeField] bool m_BestFit;

        public virtual string text { get { return m_Text; } set { value = value ?? string.Empty; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); } }
        public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetVerticesDirty(); } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; SetVerticesDirty(); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; SetVerticesDirty(); } }
    }

    // Stand-in only: the size estimate both text components share (half the font size a character, 1.2 of it a line).
    internal static class TextSize
    {
        public static float Width(string text, float fontSize)
        {
            return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Max(l => l.Length) * fontSize * 0.5f;
        }

        public static float Height(string text, float fontSize)
        {
            return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize * 1.2f;
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    // Holds a mesh as vertices and triangle indices; a stream is three vertices a triangle.
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public void Clear() { vertices.Clear(); indices.Clear(); }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            var start = vertices.Count;
            vertices.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) indices.Add(start + i);
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in indices) stream.Add(vertices[i]);
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);

        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        protected Shadow() { }

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        // Appends a copy of verts[start..end) and turns the originals into the shadow: moved by (x, y), in the effect color.
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                var vt = verts[i];
                verts.Add(vt);
                vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
                var c = color;
                if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                vt.color = c;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var output = new List<UIVertex>();
            vh.GetUIVertexStream(output);
            ApplyShadowZeroAlloc(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }
}
