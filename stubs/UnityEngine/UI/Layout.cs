// Stand-in for the engine's UI layout and scrolling (UnityEngine.UI, with RectOffset and TextAnchor): layout groups,
// LayoutElement, ContentSizeFitter, CanvasScaler, GraphicRaycaster, ScrollRect. Layout is not computed; the values are kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_MinHeight = -1f;
        [SerializeField] float m_FlexibleWidth = -1f;

        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected float m_ScaleFactor = 1f;

        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        // Nothing is drawn, so hits follow the stand-in's pointer (EngineHost.Click), nearest first: the clicked object
        // (art is not loaded, so it counts with or without a graphic), then the objects above it under this raycaster's
        // canvas that hold a graphic taking raycasts; none under a CanvasGroup that blocks no raycasts.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var target = eventData.standInTarget;
            if (target == null || !target.transform.IsChildOf(transform) || !BlocksRaycasts(target.transform)) return;
            for (var t = target.transform; t != null; t = t.parent)
            {
                if (t == target.transform || t.GetComponents<Graphic>().Any(g => g.isActiveAndEnabled && g.raycastTarget))
                    resultAppendList.Add(new RaycastResult { gameObject = t.gameObject, module = this, index = resultAppendList.Count });
                if (t == transform) break;
            }
        }

        static bool BlocksRaycasts(Transform from)
        {
            for (var t = from; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 position = new Vector2(0f, 1f);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public ScrollRectEvent onValueChanged { get { return UnityEventBase.Of(ref m_OnValueChanged, this); } set { m_OnValueChanged = value; } }
        // Nothing moves by itself here: no drag or inertia, so the velocity stays what it was set to.
        public Vector2 velocity { get; set; }

        // The scroll position is kept as a value (0..1 each way); nothing is laid out to derive it from.
        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == position) return;
                position = v;
                onValueChanged.Invoke(v);
            }
        }
        public float verticalNormalizedPosition { get { return position.y; } set { normalizedPosition = new Vector2(position.x, value); } }

        public void StopMovement() { velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
