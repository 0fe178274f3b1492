/*
 * Declares a disposable mediator for resource reward effects. One setter per resource kind
 * registers the Transform of that resource's view, for twelve in all. Reward animations are then
 * started per resource config.
 */
using FenbeVex.UserResourceEngine.Configs;
using System;
using UnityEngine;

namespace Hollywood.Views.VisualEffects
{
    public interface IVisualEffectsMediator : IDisposable
    {
        void SetEnergyView(Transform view);
        void SetExperienceView(Transform view);
        void SetCashView(Transform view);
        void SetDiamondsView(Transform view);
        void SetReputationView(Transform view);
        void SetRelationshipView(Transform view);
        void SetFurnitureView(Transform view);
        void SetClothesView(Transform view);
        void SetLocationView(Transform view);
        void SetCareerFollowerView(Transform view);
        void SetCareerFollowerBonusView(Transform view);
        void SetCareerCashBonusView(Transform view);

        /// <summary>
        /// Only a start position is passed, so the caller does not supply the destination.
        /// </summary>
        void AnimateResourceReward(GameResourceConfig config, Vector3 startPosition);
    }
}
