/*
 * Creates, places and tears down UI views and announces each one through two events. The public
 * Show overloads get an instance by loading a class, by mapping an interface to a class, or by
 * cloning a given prefab. All of them pass it to the private Show, which injects it, positions it,
 * initializes it once and raises OnWidgetShown. Remove reverses this, and Uninit drops every event
 * subscriber.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using FenbeVex.Patterns;
using System;
using UnityEngine;
using IManager = FenbeVex.Patterns.IManager;

namespace FenbeVex.Core.UI
{
    using UI = FenbeVex.UI;

    public sealed class WidgetManager : ISingleton, IManager, IWidgetManager
    {
        [Inject] private IResourceManager resManager;

        public event Action<UI.UIView> OnWidgetShown;
        public event Action<UI.UIView> OnWidgetHidden;

        /// <summary>
        /// Handlers of OnWidgetHidden run before Uninit and destruction, so they still see a live,
        /// initialized view. A null instance is ignored.
        /// </summary>
        public void Remove(UI.UIView instance)
        {
            if (instance != null)
            {
                Extension.Dispatch(OnWidgetHidden, instance);
                instance.Uninit();
                if (!instance.Destroyed)
                {
                    GameObject.Destroy(instance.gameObject);
                }
            }
        }

        public T Show<T>(Transform parent = null, bool destroyChildren = false, bool resetPos = false, bool aboveCharacters = false, bool usePool = false) where T : UI.UIView
        {
            return Show(typeof(T), parent, destroyChildren, resetPos, aboveCharacters, usePool) as T;
        }

        public T ShowByInterface<T>(Transform parent = null, bool destroyChildren = false, bool resetPos = false, bool aboveCharacters = false, bool usePool = false) where T : class, IUIView
        {
            // The resource manager maps the requested interface to a concrete view class, which is
            // then loaded like any other type.
            Type type = resManager.GetMappedClass<T>();
            return Show(type, parent, destroyChildren, resetPos, aboveCharacters, usePool) as T;
        }

        public UI.UIView Show(Type type, Transform parent = null, bool destroyChildren = false, bool resetPos = false, bool aboveCharacters = false, bool usePool = false)
        {
            Vector3 originalPos;

            // The loader fills originalPos, which is later used as the anchored position when
            // resetPos is set.
            var instance = resManager.LoadAndInstantiate(type, null, out originalPos, usePool) as UI.UIView;

            Show(instance, type, originalPos, parent, destroyChildren, resetPos, aboveCharacters, usePool);

            return instance;
        }

        public T Show<T>(T prefab, Transform parent = null, bool destroyChildren = false, bool resetPos = false, bool aboveCharacters = false, bool usePool = false) where T : UI.UIView
        {
            // typeof(T) is the compile-time type, which may be a base class of the prefab's actual
            // runtime type.
            Type type = typeof(T);

            T instance = GameObject.Instantiate(prefab);

            // The clone's world position right after instantiation serves as originalPos.
            Show(instance, type, instance.transform.position, parent, destroyChildren, resetPos, aboveCharacters, usePool);

            return instance;
        }

        private void Show(UI.UIView instance, Type type, Vector3 originalPos, Transform parent = null, bool destroyChildren = false, bool resetPos = false, bool aboveCharacters = false, bool usePool = false)
        {
            instance.InjectMono();

            instance.UsePool = usePool;

            ProcessPosition(instance.gameObject, originalPos, parent, destroyChildren, resetPos, aboveCharacters);

            // Init runs only for an instance that is not yet initialized, so an instance reused
            // from a pool is not initialized again.
            if (!instance.Inited) {
                instance.Init();
            }

            Extension.Dispatch(OnWidgetShown, instance);
        }

        private void ProcessPosition(GameObject instance, Vector3 originalPos, Transform parent = null, bool destroyChildren = false, bool resetPos = false, bool aboveCharacters = false)
        {
            if (parent != null)
            {
                if (destroyChildren)
                {
                    parent.RemoveChildren();
                }

                // Passing false for worldPositionStays keeps the local coordinates, and
                // localPosition is then zeroed so the view sits at the parent's origin.
                instance.transform.SetParent(parent, false);
                instance.transform.localPosition = Vector3.zero;
            }

            if (resetPos)
            {
                var trans = instance.GetComponent<Transform>();
                if (trans != null)
                {
                    trans.localPosition = Vector3.zero;
                }
                var rectTrans = instance.GetComponent<RectTransform>();
                if (rectTrans != null)
                {
                    // anchoredPosition is two-dimensional, so only x and y of originalPos are
                    // used; for example (10, 20, 5) becomes (10, 20), applied after localPosition
                    // was zeroed.
                    rectTrans.anchoredPosition = originalPos;
                }
            }

            Vector3 pos = instance.transform.position;

            if (aboveCharacters)
            {
                pos.z = -1700;
            }

            instance.transform.position = pos;
        }

        public void Uninit()
        {
            OnWidgetShown = null;
            OnWidgetHidden = null;
        }
    }
}
