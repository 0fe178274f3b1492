/*
 * Shows UI widgets by prefab, by generic type, by runtime Type or by interface. Every overload
 * takes the same optional flags for parent, child clearing, position reset, layering above
 * characters and pooling. Each widget that is shown or hidden is reported through an event.
 */
using System;
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public interface IWidgetManager
    {
        T Show<T>(T prefab, Transform parent = null, bool destroyChilds = false, bool resetPos = false,
            bool aboveCharacters = false, bool usePool = false) where T : UIView;

        T Show<T>(Transform parent = null, bool destroyChilds = false, bool resetPos = false,
            bool aboveCharacters = false, bool usePool = false) where T : UIView;

        /// <summary>
        /// This non-generic overload returns the base UIView, so callers cast the result.
        /// </summary>
        UIView Show(Type type, Transform parent = null, bool destroyChilds = false, bool resetPos = false,
            bool aboveCharacters = false, bool usePool = false);

        T ShowByInterface<T>(Transform parent = null, bool destroyChildren = false, bool resetPos = false,
            bool aboveCharacters = false, bool usePool = false) where T : class,IUIView;

        event Action<UIView> OnWidgetShown;
        event Action<UIView> OnWidgetHidden;

        void Remove(UIView instance);
        void Uninit();
    }
}
