/*
 * Three collections track popups. shown is the display stack, and its last entry is the top;
 * queued holds hidden instances that are waiting; blocking holds the popups opened with
 * captureTouches. Open decides whether to show or queue a popup and subscribes Closed to its
 * OnHide. Closed drops the popup from all three collections, and once the stack is empty it
 * presents the oldest queued popup or raises OnAllPopupsRemoved. Views that are not PopupView are
 * only initialized and shown. Init clears the state, and Uninit hides everything and drops all
 * subscribers.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using Hollywood.Views.UI;
using UnityEngine;

namespace FenbeVex.UI
{
    /// <summary>
    /// Shows popups under the game's UI canvas. A popup is shown on top of the ones already shown,
    /// (popupEnqueue too: over the current one, which stays open), or waits in a queue (after
    /// WaitForOtherModalDialog, or while a shown popup blocks the rest) and is shown once no popup
    /// is left. A popup asked for by interface is the class the resource manager maps to it.
    /// </summary>
    public class PopUpManager : Injectable
    {
        [Inject]
        private IResourceManager resManager;

        [Inject]
        private UICanvasView uiCanvasView;

        private readonly List<PopupView> shown = new List<PopupView>();
        private readonly List<PopupView> queued = new List<PopupView>();
        /// <summary>
        /// While any popup in this set is shown, new popups are queued instead of shown; a popup in
        /// the set that is only queued does not hold others back.
        /// </summary>
        private readonly HashSet<PopupView> blocking = new HashSet<PopupView>();
        /// <summary>
        /// One-shot flag: WaitForOtherModalDialog sets it and the next Open clears it, whether or
        /// not that popup ended up queued.
        /// </summary>
        private bool waitForOthers;

        public event Action<IPopUpView> OnShowUIView;
        public event Action<IPopUpView> OnHideUIView;
        public event Action OnAllPopupsRemoved;

        public bool SpecialAnimation { get; set; }

        public bool PopupIsMovingInOrOut { get; set; }

        /// <summary>
        /// A shown popup that is not always clickable blocks the game behind it.
        /// </summary>
        public bool PopupActive
        {
            get { return Shown.Exists(x => !x.AlwaysClickablePopup); }
        }

        public bool IsAnyPopupActive
        {
            get { return Shown.Count > 0; }
        }

        public bool IsAnyFullScreenPopupActive
        {
            get { return Shown.Exists(x => x.FullScreen); }
        }

        private List<PopupView> Shown
        {
            get
            {
                // Reading prunes entries that are null or report Destroyed without having gone
                // through Closed, so every caller sees live popups; the getter changes the list.
                shown.RemoveAll(x => x == null || x.Destroyed);
                return shown;
            }
        }

        public void Init()
        {
            shown.Clear();
            queued.Clear();
            blocking.Clear();
        }

        public void Uninit()
        {
            // Popups are hidden before the events are cleared, so listeners still receive
            // OnHideUIView for each shown popup as Closed runs.
            HideAll();
            OnShowUIView = null;
            OnHideUIView = null;
            OnAllPopupsRemoved = null;
        }

        public T Show<T>(Transform parent = null, bool dimm = true, bool darkBackground = true, bool captureTouches = false, bool screenOverlay = true, bool popupEnqueue = false) where T : class
        {
            // An interface type is resolved to the class the resource manager maps to it before
            // loading, and the result is cast back to T for the caller.
            Type type = typeof(T).IsInterface ? resManager.GetMappedClass<T>() : typeof(T);
            Vector3 position;
            UIView view = resManager.LoadAndInstantiate(type, ParentOf(parent), out position) as UIView;
            if (view == null)
            {
                Debug.LogError("PopUpManager: no popup for " + typeof(T));
                return null;
            }
            view.InjectMono();
            // dimm and darkBackground both only ask for a background, so either one being true
            // adds it.
            Open(view, dimm || darkBackground, captureTouches, screenOverlay, popupEnqueue);
            return view as T;
        }

        public IPopUpView Show(UIView prefab, Transform parent = null, bool dimm = true, bool darkBackground = true, bool captureTouches = false, bool screenOverlay = true, bool popupEnqueue = false)
        {
            UIView view = UnityEngine.Object.Instantiate(prefab, ParentOf(parent));
            Open(view, dimm || darkBackground, captureTouches, screenOverlay, popupEnqueue);
            return view as IPopUpView;
        }

        /// <summary>
        /// Shows a popup that already exists, under parent when one is given.
        /// </summary>
        public IPopUpView ShowInstance(IPopUpView popup, Transform parent = null)
        {
            if (parent != null)
            {
                popup.transform.SetParent(parent, false);
            }
            // A popup that hides itself (a reward drop, by its collect animation) only reports HideComplete: the
            // manager then lets go of it and removes it.
            PopupView view = popup as PopupView;
            popup.OnHideComplete += x =>
            {
                // After a normal Hide, OnHide has already run Closed, so the popup is no longer in
                // shown and this handler neither closes nor destroys it.
                if (shown.Contains(view))
                {
                    Closed(view);
                    UnityEngine.Object.Destroy(view.gameObject);
                }
            };
            // No background is added. The popup's current modal flag becomes its captureTouches,
            // and it is always moved to the last sibling.
            Open(popup as UIView, false, popup.modal, true, false);
            return popup;
        }

        /// <summary>
        /// The next popup waits until the popups shown now are gone.
        /// </summary>
        public void WaitForOtherModalDialog()
        {
            waitForOthers = true;
        }

        public T Get<T>() where T : class
        {
            // The search runs from the bottom of the stack, so with two T popups shown the one
            // presented first is returned.
            PopupView popup = Shown.Find(x => x is T);
            return popup as T;
        }

        public bool IsShown<T>() where T : class
        {
            // Unlike IsPopupActive, this also counts popups that are waiting in the queue.
            return Get<T>() != null || queued.Exists(x => x is T);
        }

        public bool IsPopupActive<T>() where T : class
        {
            return Get<T>() != null;
        }

        /// <summary>
        /// Whether the top popup is a T.
        /// </summary>
        public bool IsThisPopupActive<T>() where T : class
        {
            PopupView popup;
            return GetActivePopup(out popup) && popup is T;
        }

        public bool GetActivePopup(out PopupView popup)
        {
            List<PopupView> list = Shown;
            // The top popup is the last one presented, not the last sibling in the hierarchy.
            popup = list.Count > 0 ? list[list.Count - 1] : null;
            return popup != null;
        }

        public void Hide<T>() where T : class
        {
            // Discard destroys the object and always returns true, so every queued T is removed
            // and destroyed without Hide, and no hide events are raised for it.
            queued.RemoveAll(x => x is T && Discard(x));
            // The loop runs over a copy because each Hide calls back into Closed, which removes
            // entries from shown.
            foreach (PopupView popup in Shown.ToArray())
            {
                if (popup is T)
                {
                    popup.Hide();
                }
            }
        }

        public void HideAll()
        {
            // Queued popups are destroyed outright; only shown popups go through Hide and raise
            // OnHideUIView.
            queued.RemoveAll(Discard);
            foreach (PopupView popup in Shown.ToArray())
            {
                popup.Hide();
            }
        }

        private Transform ParentOf(Transform parent)
        {
            if (parent != null)
            {
                return parent;
            }
            // When no parent is given and no canvas is injected, null is returned and placement is
            // left to the instantiating call.
            return uiCanvasView != null ? uiCanvasView.transform : null;
        }

        private void Open(UIView view, bool background, bool captureTouches, bool screenOverlay, bool popupEnqueue)
        {
            PopupView popup = view as PopupView;
            // Non-popup views are shown directly and never tracked, so they never queue, never
            // block others and never raise the manager's events.
            if (popup == null)
            {
                if (!view.Inited)
                {
                    view.Init();
                }
                view.Show();
                return;
            }
            popup.modal = captureTouches;
            if (screenOverlay)
            {
                popup.transform.SetAsLastSibling();
            }
            // A background is created once per popup. It takes the popup's sibling index, which
            // pushes the popup up one place, so the background draws just behind it.
            if (background && popup.backgroundView == null)
            {
                GameObject backgroundObject = new GameObject("PopupBackground", typeof(RectTransform));
                backgroundObject.transform.SetParent(popup.transform.parent, false);
                backgroundObject.transform.SetSiblingIndex(popup.transform.GetSiblingIndex());
                popup.backgroundView = backgroundObject.AddComponent<PopupBackgroundView>();
            }
            if (!popup.Inited)
            {
                popup.Init();
            }
            // This handler is added on every Open; if the popup is opened again, the extra Closed
            // call finds it not shown and returns early.
            popup.OnHide += () => Closed(popup);
            // Waits after WaitForOtherModalDialog, or while a shown popup captures the touches.
            bool wait = (waitForOthers || Shown.Exists(blocking.Contains)) && Shown.Count > 0;
            // When nothing is shown, the popup always appears at once, even after
            // WaitForOtherModalDialog, and the flag is spent either way.
            waitForOthers = false;
            if (captureTouches)
            {
                // The popup joins blocking even while queued, but the wait check looks only at
                // shown popups, so it starts holding others back once it is presented.
                blocking.Add(popup);
            }
            if (wait)
            {
                // The popup stays inactive until Present shows it, and the queue is served first
                // in, first out.
                popup.gameObject.SetActive(false);
                queued.Add(popup);
                return;
            }
            Present(popup);
        }

        private void Present(PopupView popup)
        {
            shown.Add(popup);
            // The popup goes onto the stack before Show, so code reacting to the show already sees
            // it as the top popup.
            popup.Show();
            Extension.Dispatch(OnShowUIView, (IPopUpView)popup);
        }

        private void Closed(PopupView popup)
        {
            // The popup is removed from every collection first. A queued popup closed before it
            // was shown just leaves the queue and raises no events.
            bool wasShown = shown.Remove(popup);
            blocking.Remove(popup);
            queued.Remove(popup);
            if (!wasShown)
            {
                return;
            }
            Extension.Dispatch(OnHideUIView, (IPopUpView)popup);
            // Only one queued popup is presented each time the stack empties. For example, closing
            // A with B and C queued shows B, closing B shows C, and closing C raises
            // OnAllPopupsRemoved.
            if (Shown.Count == 0)
            {
                if (queued.Count > 0)
                {
                    PopupView next = queued[0];
                    queued.RemoveAt(0);
                    Present(next);
                }
                else
                {
                    Extension.Dispatch(OnAllPopupsRemoved);
                }
            }
        }

        private static bool Discard(PopupView popup)
        {
            // Returns true even for null entries, so RemoveAll also clears them from the queue.
            if (popup != null)
            {
                UnityEngine.Object.Destroy(popup.gameObject);
            }
            return true;
        }
    }
}
