/*
 * Base class for bot checks, each of which looks for one kind of on-screen element, clicks it and
 * reports it. A caller runs Check as a coroutine and then reads result, which holds the component
 * acted on or null, and resultPosition, the position of the last element targeted. The two helpers
 * let subclasses find a UIView of a given type, click the first usable one and return it.
 */
using System.Collections;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotCheck : IUtility, Injectable
    {
        public Component result { get; protected set; }

        public Vector3 resultPosition;

        /// <summary>
        /// The default check waits one frame and leaves result unchanged; subclasses override it.
        /// </summary>
        public virtual IEnumerator Check()
        {
            yield return null;
        }

        public virtual void Reset()
        {
        }

        protected UIView CheckUIView<T>(bool log = true) where T : UIView
        {
            var popup = Object.FindObjectOfType<T>();
            if (popup != null && popup.isActiveAndEnabled && popup.IsVisible)
            {
                resultPosition = popup.transform.position;
                popup.OnClick();
                if (log)
                {
                    Log(popup.name);
                }

                return popup;
            }

            return null;
        }

        /// <summary>
        /// Unlike CheckUIView, this scans every instance, also requires Active, and returns the
        /// first view that passes all three tests.
        /// </summary>
        protected UIView CheckUIViews<T>(bool log = true) where T : UIView
        {
            var popups = Object.FindObjectsOfType<T>();
            foreach (var uiView in popups)
            {
                if (uiView.Active && uiView.isActiveAndEnabled && uiView.IsVisible)
                {
                    resultPosition = uiView.transform.position;
                    uiView.OnClick();
                    if (log)
                    {
                        Log(uiView.name);
                    }

                    return uiView;
                }
            }

            return null;
        }

        public void Log(string msg)
        {
        }
    }
}
