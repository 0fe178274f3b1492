/*
 * Wraps LeanTween behind ITween: each method starts a LeanTween tween, applies the given ease and
 * attaches the completion callback. The constructor reuses or creates a scene object named "Tween"
 * that hosts the value tweens (the float Move and the TweenTask Move), which have no target object
 * of their own. Methods that return LTDescr give callers a handle to chain or cancel the tween;
 * the void methods give none.
 */
using System;
using UnityEngine;
using FenbeVex.Utilities;

namespace FenbeVex.Utilities.Tweening
{
    public class Tween : ITween
    {
        GameObject internalTweenGO;

        public Tween()
        {
            // GameObject.Find sees only active objects, so an inactive "Tween" object is not
            // reused and a second one is created.
            internalTweenGO = GameObject.Find("Tween");
            if (internalTweenGO == null)
            {
                internalTweenGO = new GameObject("Tween");
            }
            LeanTween.init();
        }

        #region ITween implementation

        public void MoveLocal(GameObject go, Vector2 to, float time, TweenType ease = TweenType.linear, Action callbackAction = null)
        {
            // Casting the Vector2 to Vector3 sets z to 0, so the object ends at local z 0 wherever
            // it started.
            LTDescr ltDescr = LeanTween.moveLocal(go, (Vector3)to, time);
            ltDescr.setEase(ease);
            // The callback is handed straight to LeanTween here instead of being wrapped in
            // Extension.Dispatch; Rotate and MovePath do the same.
            ltDescr.setOnComplete(callbackAction);
        }

        public void MoveLocal(GameObject go, Vector3[] to, float time, TweenType ease = TweenType.linear,
            Action callbackAction = null)
        {
            // Given an array of points, LeanTween moves along a Bezier path, whereas
            // MoveSplineLocal passes the points to a spline.
            LTDescr ltDescr = LeanTween.moveLocal(go, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
        }

        public void MoveSplineLocal(GameObject go, Vector3[] to, float time, TweenType ease = TweenType.linear,
            Action callbackAction = null)
        {
            LTDescr ltDescr = LeanTween.moveSplineLocal(go, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
        }

        public LTDescr Move(float from, float to, float time, TweenType ease = TweenType.linear, Action<float> callbackProgress = null, Action callbackAction = null)
        {
            // This value tween runs on the shared "Tween" object, so Stop on a caller's GameObject
            // does not cancel it; cancelling it needs the returned LTDescr.
            LTDescr ltDescr = LeanTween.value(internalTweenGO, (x) => 
            {
                Extension.Dispatch(callbackProgress, x);
            }, from, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
            return ltDescr;
        }

        public LTDescr Move(GameObject gameObject, Vector3[] to, float time, TweenType ease = TweenType.linear, Action callbackAction = null)
        {
            LTDescr ltDescr = LeanTween.move(gameObject, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
            return ltDescr;
        }

        public LTDescr Move(TweenTask[] tweenTasks, float time, TweenType ease = TweenType.linear, Action callbackAction = null)
        {
            // One 0-to-1 value drives every task, and each task maps it into its own range with
            // the same ease and duration. With tasks 0→100 and 10→20, a value of 0.5 yields 50 and
            // 15.
            LTDescr ltDescr = LeanTween.value(internalTweenGO, (x) =>
            {
                ApplyProgress(tweenTasks, x);
            }, 0, 1, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
            return ltDescr;
        }

        public LTDescr Move(GameObject go, Vector2 to, float time, TweenType ease = TweenType.linear,
            Action callbackAction = null)
        {
            LTDescr ltDescr = LeanTween.move(go, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
            return ltDescr;
        }

        private void ApplyProgress(TweenTask[] tasks, float value)
        {
            foreach (var task in tasks)
            {
                task.OnProgress(value);
            }
        }

        public void Rotate(GameObject go, Vector2 to, float time, TweenType ease = TweenType.linear,
            Action callbackAction = null)
        {
            // The Vector2 becomes Euler angles with z set to 0.
            LTDescr ltDescr = LeanTween.rotate(go, (Vector3)to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(callbackAction);
        }

        public void MovePath(GameObject go, Vector3[] to, float time, TweenType ease = TweenType.linear,
            Action callbackAction = null)
        {
            LTDescr ltDescr = LeanTween.move(go, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(callbackAction);
        }

        public void Scale(GameObject go, Vector3 to, float time, TweenType ease = TweenType.linear,
            Action callbackAction = null)
        {
            LTDescr ltDescr = LeanTween.scale(go, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
        }

        public void Alpha(GameObject go, float to, float time, TweenType ease = TweenType.linear,
            Action callbackAction = null)
        {
            var ltDescr = LeanTween.alpha(go, to, time);
            ltDescr.setEase(ease);
            ltDescr.setOnComplete(() =>
            {
                Extension.Dispatch(callbackAction);
            });
        }

        /// <summary>
        /// This cancels the tweens running on the object.
        /// </summary>
        public void Stop(GameObject go)
        {
            // Only tweens that target go are cancelled; value tweens hosted on the shared "Tween"
            // object keep running.
            LeanTween.cancel(go);
        }

        #endregion

        public void Uninit()
        {

        }
    }
}
