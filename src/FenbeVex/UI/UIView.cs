/*
 * Base for UI views. Show activates the object, and Hide either deactivates it when pooled or
 * destroys it. FadeOut tweens color from 1 to 0 and then calls Uninit and Hide. Destruction raises
 * OnHidden once and then drops its subscribers.
 */
using FenbeVex.Core.UI;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.IoC;

namespace FenbeVex.UI
{
    public class UIView : View, IUIView, IMonoBehaviour
    {
        [Inject] private ITween tween;
        public event Action OnHidden;

        public Button button;

        /// <summary>
        /// Defaults to true; subclasses such as TransitionView override it.
        /// </summary>
        public virtual bool IsVisible { get { return true; } }

        public bool modal { get; set; }

        public bool UsePool { get; set; }

        override protected void OnDestroy()
        {
            base.OnDestroy();

            Extension.Dispatch(OnHidden);
            OnHidden = null;
        }

        public virtual void Uninit()
        {
        }

        public virtual void Hide()
        {
            // Pooled views are only deactivated so they can be shown again; all others are
            // destroyed.
            if (UsePool)
            {
                gameObject.SetActive(false);
            }
            else
            {
                GameObject.Destroy(gameObject);
            }
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void OnClick()
        {
        }

        public virtual void FadeOut(float fadeOutTime)
        {
            UIExtension.ColorTask(transform, 1, 0, out var colorTask);

            List<TweenTask> tweenTasks = new List<TweenTask>();

            tweenTasks.AddRange(new[]
            {
                colorTask
            });

            // Uninit runs before Hide, so cleanup happens while the object still exists.
            tween.Move(tweenTasks.ToArray(), fadeOutTime, TweenType.easeOutCubic, () =>
            {
                Uninit();
                Hide();
            });
        }
    }
}
