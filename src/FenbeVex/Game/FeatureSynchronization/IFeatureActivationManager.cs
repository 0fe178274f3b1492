/*
 * Declares a manager whose only member exposes the shared screen.
 */
namespace FenbeVex.Game.FeatureSynchronization
{
    public interface IFeatureActivationManager
    {
        ISharedScreen Screen { get; }
    }
}
