/*
 * Tweening contract for moving, fading and scaling GameObjects, and for stopping their tweens. The
 * ease defaults to linear on each call, and an optional callback can be passed.
 */
using System;
using UnityEngine;

namespace FenbeVex.Utilities.Tweening
{
    public interface ITween
    {
        void MoveLocal(GameObject go, Vector2 to, float time, TweenType ease = TweenType.linear, Action callbackAction = null);

        void Uninit();

        /// <summary>
        /// The Move overloads return LeanTween's LTDescr, while MoveLocal, Alpha and Scale return
        /// nothing.
        /// </summary>
        LTDescr Move(GameObject go, Vector2 to, float time, TweenType ease = TweenType.linear, Action callbackAction = null);

        /// <summary>
        /// This overload tweens a plain float with no GameObject; callbackProgress gets the float
        /// value.
        /// </summary>
        LTDescr Move(float from, float to, float time, TweenType ease = TweenType.linear, Action<float> callbackProgress = null, Action callbackAction = null);
        LTDescr Move(TweenTask[] tweenTasks, float time, TweenType ease = TweenType.linear, Action callbackAction = null);

        void Alpha(GameObject go, float to, float time, TweenType ease = TweenType.linear, Action callbackAction = null);
        void Scale(GameObject go, Vector3 to, float time, TweenType ease = TweenType.linear, Action callbackAction = null);

        void Stop(GameObject go);

        /// <summary>
        /// Takes an array of Vector3 points instead of one Vector2 target.
        /// </summary>
        LTDescr Move(GameObject gameObject, Vector3[] to, float time, TweenType ease = TweenType.linear, Action callbackAction = null);
    }
}
