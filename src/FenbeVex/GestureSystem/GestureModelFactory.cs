/*
 * Creates a gesture model for a config and injects it at once, so its services are set before the
 * controller or the states read its view data.
 */
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.GestureSystem
{
    public class GestureModelFactory : IFactory
        , IGestureModelFactory
    {
        public GestureModelFactory() { }

        public IGesturePinModel Create(GestureConfig config)
        {
            var model = new GestureModel(config);
            model.Inject();

            return model;
        }
    }
}
