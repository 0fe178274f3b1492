/*
 * Builds a pin controller from a view. The view's name is the pin id, the model comes from the
 * model factory, and the states run idle, farming, ready in that order.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public class FarmPinControllerFactory : IFactory, Injectable, IFarmPinControllerFactory
    {
        [Inject]
        private IFarmPinModelFactory modelFactory;
        
        [Inject]
        private IContainer container;

        public IFarmPinController CreateObject(IFarmPinView view)
        {
            var id = view.Name;
            var model = this.modelFactory.Create(id);
            var stateFactories = new IFarmPinStateFactory[]
                {
                    new FarmPinStateFactory<FarmPinIdleState>(),
                    new FarmPinStateFactory<FarmPinFarmingState>(),
                    new FarmPinStateFactory<FarmPinReadyState>()
                };
        
            // This has to happen before the controller is built, because its constructor already
            // calls Create on the first factory, and Create uses the injected container.
            foreach (var stateFactory in stateFactories)
            {
                container.Inject(stateFactory);
            }

            var controller = new FarmPinController(view, model, stateFactories);
            controller.Inject();

            return controller;
        }
    }
}
