/*
 * Copies the rewards fly-animation config into readonly fields: the duration, the delay before
 * destroy, the ease, the default prefab, and two control-point factors. The factors are read from
 * the second and third keys of the config's curve; the first and last keys are never read.
 */
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.UI;
using FenbeVex.Utilities.Tweening;
using UnityEngine;
using VECTOR3 = UnityEngine.Vector3;

namespace Hollywood.Views.VisualEffects
{
    class BazierCurveAnimationSettings
    {
        public readonly float TimeInSeconds;
        public readonly float TimeBeforeDestriyInSeconds;
        public readonly TweenType Ease;
        public readonly float Point1FactorX;
        public readonly float Point1FactorY;
        public readonly float Point2FactorX;
        public readonly float Point2FactorY;
        public readonly GameObject DefaultAnimationPrefab;
        
        public BazierCurveAnimationSettings(BazierAnimationConfig config) {
            TimeInSeconds = config.timeInSeconds;
            TimeBeforeDestriyInSeconds = config.timeBeforeDestrotInSeconds;
            Ease = config.ease;
            // With fewer than four keys the constructor logs an error and returns early, leaving
            // all four factors at 0 and DefaultAnimationPrefab null.
            if (config.curve.keys.Length < 4) {
                Debug.LogError("BazierAnimationConfig for Rewards Fly Animation used in VisualEffectsMediator should has at least 4 points on the curve");
                return;
            }
            
            // Each key's time is used as the X factor and its value as the Y factor. For example,
            // a key at (0.2, 0.8) places that control point 20% of the horizontal distance and 80%
            // of the vertical distance from the start.
            Point1FactorX = config.curve.keys[1].time;
            Point1FactorY = config.curve.keys[1].value;
            Point2FactorX = config.curve.keys[2].time;
            Point2FactorY = config.curve.keys[2].value;
            DefaultAnimationPrefab = config.defaultAnimationPrefab;
        }
    }
}
