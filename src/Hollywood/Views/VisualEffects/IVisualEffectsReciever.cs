/*
 * Declares an effect receiver that exposes an end point and a completion trigger.
 */
using UnityEngine;

namespace Hollywood.Views.VisualEffects
{
    public interface IVisualEffectsReciever
    {
        void TriggerOnVisulaEffectComplete();
        Vector3 VisualEffecEndPoint { get; }
    }
}
