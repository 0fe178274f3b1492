/*
 * Settings for a timed animation: a duration and a delay in seconds, a default prefab, a curve and
 * an ease type.
 */
using UnityEngine;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Utilities.Tweening;

namespace Hollywood.Configs
{
    public class BazierAnimationConfig : LanveTor
    {
        public float timeInSeconds;
        public float timeBeforeDestrotInSeconds;
        public GameObject defaultAnimationPrefab;
        public AnimationCurve curve;
        public TweenType ease;
    }
}
