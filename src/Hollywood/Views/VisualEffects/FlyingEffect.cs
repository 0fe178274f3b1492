/*
 * Flies an icon between two positions. On the first call it builds the curve settings from the
 * game config, then instantiates the default prefab under the effects view and sets the icon when
 * the prefab supports it. The object is moved along a four-point tween and destroyed with a delay
 * once the tween completes.
 */
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using UnityEngine;
using VECTOR3 = UnityEngine.Vector3;

namespace Hollywood.Views.VisualEffects
{
    /// <summary>
    /// (RESOURCE FLY FROM START POINT TO END POINT ACCORDING TO BAZIER CURVE)
    /// </summary>
    public class FlyingEffect : IFlyingEffect
    {
        [Inject]
        VisualEffectsView effectsView;

        [Inject]
        ITween tween;

        [Inject]
        GameConfig gameConfig;

        BazierCurveAnimationSettings settings;
        
        public void Animate(VECTOR3 startPosition, VECTOR3 endPosition, Sprite icon)
        {
            // The settings are built on the first call and then reused for every later animation.
            if (settings == null)
            {
                settings = new BazierCurveAnimationSettings(gameConfig.rewardsFlyAnimation);
            }
            
            var target = ResolveEffect(icon);

            if (target == null)
            {
                return;
            }
            
            Animate(target, startPosition, endPosition);
        }
        
        void Animate(GameObject target, VECTOR3 startPoint, VECTOR3 endPoint, System.Action onComplete = null)
        {
            var currentPosition = effectsView.transform.position;

            // Both end points take the effects view's z, so the motion stays in that view's plane
            // and delta.z below is 0.
            startPoint.z = currentPosition.z;
            endPoint.z = effectsView.transform.position.z;
            target.transform.position = startPoint;

            var delta = endPoint - startPoint;
            // Worked example with start (0,0), end (100,200), point-1 factors (0.2,0.8) and
            // point-2 factors (0.7,0.3): point1 is (20,160) and point2 is (70,60).
            var point1 = startPoint + new VECTOR3(
                delta.x * settings.Point1FactorX,
                delta.y * settings.Point1FactorY,
                delta.z); //we need only one component to create third dimention (y axis in top view)
            var point2 = startPoint + new VECTOR3(delta.x * settings.Point2FactorX, delta.y * settings.Point2FactorY,
                delta.z); //we need only one component to create third dimention (y axis in top view)

            // The points are handed to the tween in the order start, point2, point1, end.
            tween.Move(target, new VECTOR3[] {startPoint, point2, point1, endPoint}, settings.TimeInSeconds,
                settings.Ease, null).setOnComplete(() => {
                onComplete?.Invoke();
                // onComplete runs first, then Unity's delayed Destroy removes the object after
                // TimeBeforeDestriyInSeconds.
                Object.Destroy(target, settings.TimeBeforeDestriyInSeconds);
            });
        }
        
        GameObject ResolveEffect(Sprite sprite) {
            var prefab = settings.DefaultAnimationPrefab;
            // The effect is created as a child of the effects view's transform.
            var animation = Object.Instantiate(prefab, effectsView.gameObject.transform);
            var customizableEffect = animation.GetComponent<IVisualEffectsCustomizableAnimation>();

            // A prefab without a customizable component flies as it is, with no icon set.
            if (customizableEffect != null) {
                customizableEffect.SetIcon(sprite);
            }
            return animation;
        }
    }
}
