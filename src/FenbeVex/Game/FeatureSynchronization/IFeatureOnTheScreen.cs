/*
 * Declares a feature on the screen with a settable Visible flag. Its activate and finish events
 * each pass the feature itself.
 */
using System;

namespace FenbeVex.Game.FeatureSynchronization
{
    public interface IFeatureOnTheScreen
    {
        event Action<IFeatureOnTheScreen> OnFinish;
        event Action<IFeatureOnTheScreen> OnActivate;
        bool Visible { get; set; }
    }
}
