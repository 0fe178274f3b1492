/*
 * Declares a shared screen that features register with through AddFeature.
 */
namespace FenbeVex.Game.FeatureSynchronization
{
    public interface ISharedScreen
    {
        void AddFeature(IFeatureOnTheScreen feature);
    }
}
