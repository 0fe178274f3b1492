/*
 * Declares a factory that creates a gesture pin model from a gesture config.
 */
using FenbeVex.Patterns;

namespace FenbeVex.GestureSystem
{
    public interface IGestureModelFactory : IFactory
    {
        IGesturePinModel Create(GestureConfig config);
    }
}
