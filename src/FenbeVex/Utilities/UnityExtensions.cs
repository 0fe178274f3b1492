/*
 * Extension helpers for Unity objects: component lookups, orthographic view width, removal and
 * deactivation of children, and a world-space size for UI rects. Child removal goes through
 * RemoveChildren, which other helpers here call after their own work.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using FenbeVex.Core.Social.Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.Utilities
{
    public static class UnityExtensions
    {
        /// <summary>
        /// Shorthand for GetComponent; returns null when no such component is attached.
        /// </summary>
        public static T As<T>(this GameObject go) where T : Component
        {
            return go.GetComponent<T>();
        }

        public static T As<T>(this Component comp) where T : Component
        {
            return comp.GetComponent<T>();
        }

        public static T AsI<T>(this Transform trans) where T : IMonoBehaviour
        {
            return trans.GetComponent<T>();
        }

        /// <summary>
        ///     Returns the horizontal size that the orthographic camera can see.
        /// </summary>
        public static float GetHorizontalOrthographicSize(this Camera cam)
        {
            // orthographicSize is half the view height, so this is half the width: 5 at aspect
            // 16/9 gives about 8.89; a null camera gives 0.
            return (cam == null) ? 0 : cam.orthographicSize * cam.aspect;
        }

        /// <summary>
        ///     Returns the horizontal size that the orthographic camera can see.
        /// </summary>
        public static float GetHorizontalOrthographicSize(this Camera cam, float orthographicSize)
        {
            return orthographicSize * cam.aspect;
        }

        public static void DestroyGameObject(this GameObject go, bool destroyChildren)
        {
            if (destroyChildren)
            {
                // Children are queued for destruction before the object itself.
                go.transform.RemoveChildren();
            }

            UnityEngine.Object.Destroy(go);
        }

        public static void RemoveChildren(this GameObject go)
        {
            go.transform.RemoveChildren();
        }

        public static Vector2 GetWorldBoundingBox(this RectTransform rectTransform)
        {
            // Includes the rect itself along with its active descendants.
            var childRecTransforms = rectTransform.gameObject.GetComponentsInChildren<RectTransform>();

            var widths = childRecTransforms.Select(x => x.rect.width);
            var heights = childRecTransforms.Select(x => x.rect.height);

            var maxWidth = widths.Max(x => x);
            var maxHeight = heights.Max(x => x);

            // Largest width and largest height are taken separately, so they may come from
            // different rects.
            var v = new Vector3(maxWidth, maxHeight);
            v = rectTransform.TransformPoint(v);

            // Transforming the local point and subtracting the world position gives that size in
            // world units, with the rect's scale and rotation applied.
            return new Vector2(v.x - rectTransform.position.x, v.y - rectTransform.position.y);
        }

        public static void RemoveChildrenByComponenetType<T>([NotNull] this Component ui) where T : Component
        {
            ui.gameObject.RemoveChildrenByComponenetType<T>();
        }

        public static void RemoveChildrenByComponenetType<T>([NotNull] this GameObject ui) where T : Component
        {
            if (ui == null)
            {
                throw new ArgumentNullException("ui");
            }

            // Inactive objects are searched too, and ui itself matches if it carries T, so it can
            // be destroyed as well.
            var components = ui.GetComponentsInChildren<T>(true);

            components.ForEach(x =>
            {
                var uninitable = x as IUninitable;
                if (uninitable != null)
                {
                    uninitable.Uninit();
                }

                UnityEngine.Object.Destroy(x.gameObject);
            });
        }

        public static List<T> RemoveChildrenAndDisable<T>(this Transform tr) where T : Component
        {
            var components = new List<T>();
            if (tr != null)
            {
                foreach (Transform t in tr)
                {
                    var c = t.GetComponent<T>();
                    if (c != null)
                    {
                        components.Add(c);
                    }
                }
            }

            foreach (var comp in components)
            {
                // Deactivated and detached so the following RemoveChildren does not destroy them;
                // the caller receives them for reuse.
                comp.gameObject.SetActive(false);
                comp.transform.SetParent(null);
            }

            // Destroys the remaining direct children; a null tr yields an empty list and a logged
            // error.
            tr.RemoveChildren();
            return components;
        }

        /// <summary>
        ///     Removes all children immediate.
        /// </summary>
        /// <param name="transform">Transform.</param>
        public static void RemoveChildrenImmediate(this Transform transform)
        {
            var childCount = transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                // DestroyImmediate removes the child at once and shifts the rest down, so index 0
                // is taken each time, with the count read beforehand.
                var child = transform.GetChild(0);
                UnityEngine.Object.DestroyImmediate((child.gameObject));
            }
        }

        public static void RemoveChildren(this Transform tr)
        {
            if (tr != null)
            {
                // Children are gathered first, then destroyed; Destroy is deferred to the end of
                // the frame, so they still count as children until then.
                var children = new List<Transform>();

                foreach (Transform t in tr)
                {
                    children.Add(t);
                }

                for (var i = 0; i < children.Count; i++)
                {
                    UnityEngine.Object.Destroy(children[i].gameObject);
                }
            }
            else
            {
                Debug.LogError("Transform is null");
            }
        }

        public static void ForAllChildren(this Transform transform, Action<Transform> action)
        {
            // Covers the transform itself and all active descendants, not only direct children.
            var trans = transform.GetComponentsInChildren<Transform>();
            foreach (var tran in trans)
            {
                action.Invoke(tran);
            }
        }

        public static bool HasActiveChildren(this Transform transform)
        {
            // Looks at direct children only and uses activeSelf, so a child whose parent is
            // inactive still counts.
            var childCount = transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
