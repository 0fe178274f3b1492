/*
 * Shows a tooltip that starts fully transparent, is placed next to a world point or at the screen
 * center, fades in, and then fades out and removes itself through the widget manager. A subclass
 * calls InitStart to begin its lifetime. InitStart registers for mouse events one frame later and
 * starts a three-second auto-close. Whichever comes first, the timer or a left mouse-up while
 * active, runs Close. SetPosition places the view and starts the 0.5 second fade-in, so the
 * tooltip stays invisible until it is called.
 */
using System;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public abstract class AbstractTooltipView : UIView
    {
        public enum Aligment
        {
            CENTER,
            RIGHT,
            LEFT,
            TOP,
            BOTTOM,
            CENTER_SCREEN
        }

        [Header("UI")]
        [SerializeField]
        private RectTransform view;

        /// <summary>
        /// Kept so that a mouse-up can stop the pending auto-close before it starts its own Close.
        /// </summary>
        private Coroutine autoCloseRoutine;
        private CanvasGroup canvasGroup;

        [Inject]
        private IWidgetManager widgetManager;

        [Inject]
        private CameraView cameraView;

        [Inject]
        private IEventManager eventManager;

        protected AbstractTooltipView()
        {
        }

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            // Starting at alpha 0 keeps the tooltip hidden until SetPosition runs the fade-in.
            canvasGroup.alpha = 0;
        }

        protected void InitStart()
        {
            StartCoroutine(AddListenerDelayed());
            autoCloseRoutine = StartCoroutine(AutoClose());
        }

        private System.Collections.IEnumerator AddListenerDelayed()
        {
            // Waiting for the end of the frame means a left mouse-up dispatched in the same frame
            // as InitStart is not received.
            yield return new WaitForEndOfFrame();
            
            eventManager.AddListener<MouseEvent>(MouseEventHandler);
        }

        private void MouseEventHandler(MouseEvent e)
        {
            if (e.type == MouseEvent.MouseEventType.LeftUp && isActiveAndEnabled)
            {
                StopCoroutine(autoCloseRoutine);
                StartCoroutine(Close());
            }
        }

        private System.Collections.IEnumerator Close()
        {
            // Unsubscribing first keeps a later mouse-up during the fade from starting another
            // Close.
            eventManager.RemoveListener<MouseEvent>(MouseEventHandler);

            yield return FadeTo(0.5f, 0);

            widgetManager.Remove(this);
        }

        private System.Collections.IEnumerator ShowAnimated()
        {
            yield return FadeTo(0.5f, 1);
        }

        private System.Collections.IEnumerator AutoClose()
        {
            yield return new WaitForSeconds(3);

            yield return Close();
        }

        private System.Collections.IEnumerator FadeTo(float time, float alpha)
        {
            var initialAlpha = canvasGroup.alpha;

            // t advances by the frame time divided by the duration, starting from the current
            // alpha. With time 0.5 at 60 frames per second, each step adds about 0.033, so the
            // fade lasts about 30 frames.
            for (var t = 0f; t < 1; t += Time.deltaTime / time)
            {
                canvasGroup.alpha = Mathf.Lerp(initialAlpha, alpha, t);

                yield return null;
            }
        }

        public override void Uninit()
        {
            base.Uninit();
            eventManager.RemoveListener<MouseEvent>(MouseEventHandler);
            autoCloseRoutine = null;
            // Also stops the fade and auto-close coroutines, so no pending Close runs after
            // Uninit.
            StopAllCoroutines();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            widgetManager.Remove(this);
        }

        public void SetPosition(UnityEngine.Vector3 globalPosition, Aligment aligment)
        {
            var camera = cameraView.As<Camera>();

            var screenPos = camera.WorldToScreenPoint(globalPosition);

            SetPosition(new UnityEngine.Vector2(screenPos.x, screenPos.y), aligment);
        }

        private void SetPosition(Vector2 screenPosition, Aligment aligment)
        {
            // Forces a layout pass so that view.rect reflects the current content size before it
            // is measured.
            Canvas.ForceUpdateCanvases();

            var camera = cameraView.As<Camera>();

            var screenHeight = camera.pixelHeight;
            var screenWidth = camera.pixelWidth;

            var canvas = gameObject.GetComponentInParent<Canvas>();

            // Converts the view rect from canvas units to screen pixels; an xMax of 100 units with
            // scale factor 2 becomes 200 pixels.
            var viewRect = new Rect(
                view.rect.position * canvas.scaleFactor,
                view.rect.size * canvas.scaleFactor);

            switch (aligment)
            {
                case Aligment.CENTER_SCREEN:
                    // pixelWidth and pixelHeight are ints, so this is integer division: a width of
                    // 1921 pixels gives 960.
                    screenPosition.x = screenWidth / 2;
                    screenPosition.y = screenHeight / 2;
                    break;

                case Aligment.CENTER:
                    break;

                case Aligment.RIGHT:
                    // Shifts the point by the view's xMax in pixels, so RIGHT and LEFT differ only
                    // in sign; TOP and BOTTOM do the same with yMax.
                    screenPosition.x += viewRect.xMax;
                    break;

                case Aligment.LEFT:
                    screenPosition.x -= viewRect.xMax;
                    break;

                case Aligment.TOP:
                    screenPosition.y += viewRect.yMax;
                    break;

                case Aligment.BOTTOM:
                    screenPosition.y -= viewRect.yMax;
                    break;

                default:
                    throw new Exception("direction not implemented yet, feel free to add your code here...");
            }

            ValidatePositionInScreenBounds(ref screenPosition, viewRect, screenWidth, screenHeight);

            // The adjusted screen point is converted back through the same camera, then the local
            // z of the view and of this object is set to 0.
            view.position = camera.ScreenToWorldPoint(screenPosition);

            var localPos = view.localPosition;
            localPos.Set(view.localPosition.x, view.localPosition.y, 0);
            view.localPosition = localPos;

            var localPos2 = transform.localPosition;
            localPos2.Set(localPos2.x, transform.localPosition.y, 0);
            transform.localPosition = localPos2;

            StartCoroutine(ShowAnimated());
        }

        /// <summary>
        /// Corrects only one side per axis. With width 1920 and xMax 200, x 1800 becomes 1720 and x
        /// 100 becomes 200, while a point inside both limits is kept.
        /// </summary>
        private void ValidatePositionInScreenBounds(ref Vector2 screenPos, Rect viewRect, int screenWidth, int screenHeight)
        {
            if (screenPos.x + viewRect.xMax > screenWidth)
            {
                screenPos.x = screenWidth - viewRect.xMax;
            }
            else if (screenPos.x - viewRect.xMax < 0)
            {
                screenPos.x = viewRect.xMax;
            }

            if (screenPos.y + viewRect.yMax > screenHeight)
            {
                screenPos.y = screenHeight - viewRect.yMax;
            }
            else if (screenPos.y - viewRect.yMax < 0)
            {
                screenPos.y = viewRect.yMax;
            }
        }
    }
}
