/*
 * Flies a resource reward icon from a given position to the transform registered for that
 * resource. Callers register target transforms through the setter methods. AnimateResourceReward
 * picks a target by resource id, or by resource type for other ids, instantiates the default
 * effect prefab and tweens it along a four-point path. When the target has an
 * IVisualEffectsReciever, the flight ends at that receiver's own end point and the receiver is
 * notified once the tween finishes. A coroutine then destroys the effect after the configured
 * delay, and Dispose drops the references held here.
 */
using System;
using System.Collections;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Enums;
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
    public class VisualEffectsMediator : IDisposable, IVisualEffectsMediator, Injectable
    {
        [Inject]
        VisualEffectsView effectsView;

        [Inject]
        ITween tween;

        [Inject]
        GameConfig gameConfig;

        /// <summary>
        /// Built from gameConfig.rewardsFlyAnimation on the first AnimateResourceReward call and
        /// reused for every later call.
        /// </summary>
        BazierCurveAnimationSettings settings;

        /// <summary>
        /// Target transforms start as null; when the one selected for a resource is still null, the
        /// call returns before any tween starts.
        /// </summary>
        Transform energyView;
        Transform experienceView;
        Transform cashView;
        Transform diamondsView;
        Transform reputationView;
        Transform relationshipView;
        Transform clothesView;
        Transform furnitureView;
        Transform locationView;
        Transform careerFollowerView;
        Transform careerFollowerBonusView;
        Transform careerCashBonusView;


        /// <summary>
        /// Each setter replaces the previously registered transform; passing null stops flights to
        /// that target.
        /// </summary>
        public void SetEnergyView(Transform view) { energyView = view; }
        public void SetExperienceView(Transform view) { experienceView = view; }
        public void SetCashView(Transform view) { cashView = view; }
        public void SetDiamondsView(Transform view) { diamondsView = view; }
        public void SetReputationView(Transform view) { reputationView = view; }
        public void SetRelationshipView(Transform view) { relationshipView = view; }
        public void SetFurnitureView(Transform view) { furnitureView = view; }
        public void SetClothesView(Transform view) { clothesView = view; }
        public void SetLocationView(Transform view) { locationView = view; }
        public void SetCareerFollowerView(Transform view) { careerFollowerView = view; }
        public void SetCareerFollowerBonusView(Transform view) { careerFollowerBonusView = view; }
        public void SetCareerCashBonusView(Transform view) { careerCashBonusView = view; }

        public void AnimateResourceReward(GameResourceConfig config, VECTOR3 startPosition)
        {
            // The settings are built before the argument checks, so even a first call that returns
            // early creates them.
            if (settings == null)
            {
                settings = new BazierCurveAnimationSettings(gameConfig.rewardsFlyAnimation);
            }


            // A null config, or a start position equal to Vector3.zero, is treated as having no
            // valid start and skips the animation.
            if (config == null || startPosition == VECTOR3.zero)
            {
                return;
            }
            
            var target = ResolveEffect(config);

            if (target == null)
            {
                return;
            }

            var endPoint = ResolveEndView(config);
            
            if (endPoint == null)
            {
                return;
            }

            var endPointReciever = endPoint.GetComponent<IVisualEffectsReciever>();

            // Without a receiver the icon flies to the transform's own position and no completion
            // callback is run.
            if (endPointReciever == null)
            {
                Animate(target, startPosition, endPoint.position);
                return;
            }
            
            // A receiver supplies its own end point and is told through its trigger once the tween
            // completes.
            Animate(target, startPosition, endPointReciever.VisualEffecEndPoint, () => {
                endPointReciever.TriggerOnVisulaEffectComplete();
            });
        }

        void Animate(GameObject target, VECTOR3 startPoint, VECTOR3 endPoint, System.Action onComplete = null)
        {
            var currentPosition = effectsView.transform.position;
            
            // Both end points are flattened onto the effects view's z, so delta.z is 0 in the
            // control points below.
            startPoint.z = currentPosition.z;
            endPoint.z = effectsView.transform.position.z;
            target.transform.position = startPoint;
            
            var delta = endPoint - startPoint;
            // Example with start (10,10), end (110,60), point-1 factors (0.5,1) and point-2
            // factors (1,0.5): point1 is (60,60) and point2 is (110,35).
            var point1 = startPoint + new VECTOR3(
                delta.x * settings.Point1FactorX, 
                delta.y * settings.Point1FactorY,
                delta.z); //we need only one component to create third dimention (y axis in top view)
            var point2 = startPoint + new VECTOR3(delta.x * settings.Point2FactorX, delta.y * settings.Point2FactorY,
                delta.z); //we need only one component to create third dimention (y axis in top view)

            tween.Move(target, new VECTOR3[] {startPoint, point2, point1, endPoint}, settings.TimeInSeconds,
                settings.Ease, null).setOnComplete(() => {
                onComplete?.Invoke();
                
                // After the caller's callback, destruction is left to a coroutine that waits
                // TimeBeforeDestriyInSeconds, so the effect can finish its visible tail.
                CoroutineExecutor.StartCoroutine(WaitForParticleTailAndDestroy(target));
            });
        }
        
        GameObject ResolveEffect(GameResourceConfig config) {
            var prefab = settings.DefaultAnimationPrefab;
            var animation = UnityEngine.Object.Instantiate(prefab, effectsView.gameObject.transform);
            var customizableEffect = animation.GetComponent<IVisualEffectsCustomizableAnimation>();
            
            if (customizableEffect != null) {
                customizableEffect.SetIcon(config.sprite);
            }
            return animation;
        }

        Transform ResolveEndView(GameResourceConfig config)
        {
            // Energy and BonusEnergy share the energy target. FollowerPercentage goes to the
            // follower bonus target, CashPercentage to the cash bonus target, and PlayerImage to
            // the reputation target.
            switch (config.id)
            {
                case (int) GameResourceEnum.Energy:
                case (int) GameResourceEnum.BonusEnergy:
                    return energyView;
                case (int) GameResourceEnum.Experience:
                    return experienceView;
                case (int) GameResourceEnum.Cash:
                    return cashView;
                case (int) GameResourceEnum.Diamonds:
                    return diamondsView;
                case (int) GameResourceEnum.FollowerPercentage:
                    return careerFollowerBonusView;
                case (int) GameResourceEnum.CashPercentage:
                    return careerCashBonusView;
                case (int) GameResourceEnum.PlayerImage:
                    return reputationView;
                case (int) GameResourceEnum.Location:
                    return locationView;
                case (int) GameResourceEnum.Furniture:
                    return furnitureView;
                case (int) GameResourceEnum.Clothes:
                    return clothesView;
                default:

                    // Any id not listed above falls back to the resource type: FollowerPoints goes
                    // to the career follower target, and every other type goes to the relationship
                    // target.
                    switch (config.type) {
                        case GameResourceType.FollowerPoints:
                            return careerFollowerView;
                        default:
                            return relationshipView;
                    }
            }
        }

        IEnumerator WaitForParticleTailAndDestroy(UnityEngine.Object target)
        {
            // WaitForSeconds runs on scaled time, so the delay stretches or shrinks with
            // Time.timeScale.
            yield return new WaitForSeconds(settings.TimeBeforeDestriyInSeconds);
            UnityEngine.Object.Destroy(target);
        }
        
        /// <summary>
        /// Drops the injected view and tween and most of the registered transforms; gameConfig and
        /// the cached settings are kept.
        /// </summary>
        public void Dispose()
        {
            effectsView = null;
            tween = null;

            energyView = null;
            experienceView = null;
            cashView = null;
            diamondsView = null;
            reputationView = null;
            relationshipView = null;
            diamondsView = null;
            clothesView = null;
            furnitureView = null;            
            careerFollowerBonusView = null;
            careerCashBonusView = null;
        }
    }
}
