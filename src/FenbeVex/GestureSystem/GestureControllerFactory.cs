/*
 * Builds gesture pins. For each pin view, the mediator looks up the gesture config whose id is the
 * view's name and makes a model from it. The controller factory then wraps the view and model in a
 * controller that starts in the idle state and alternates with the dialog state. When pins are
 * disabled, the mediator hides every view and creates nothing.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using System.Collections.Generic;
using Hollywood.Views.GestureViews;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.GameResourceSystem;

namespace FenbeVex.GestureSystem
{
    public class GestureControllerFactory : Injectable
        , IFactory
        , IGestureControllerFactory
    {
        public GestureControllerFactory() { }

        public IGestureController Create(IGesturePinView view, IGesturePinModel model)
        {
            var factories = new IGestureStateFactory[]
            {
                new GestureStateFactory<GestureIdleState>(),
                new GestureStateFactory<GestureDialogState>(),
            };

            // Each state factory needs its container before the GestureController constructor
            // runs, because that constructor creates and enters the first state immediately.
            foreach (var factory in factories)
            {
                container.Inject(factory);
            }

            var controller = new GestureController(view, model, factories);
            // Fills the controller's own injected members after construction; by then its first
            // state has already been entered.
            controller.Inject();

            return controller;
        }

        [Inject]
        private IContainer container;
    }


    public class GestureMediator : IMediator, IGestureMediator
    {
        public GestureMediator() { }

        public void Init(IList<GesturePinView> views)
        {
            if (!ArePinsEnabled())
            {
                HideAllFarmPins(views);
                return;
            }

            foreach (var view in views)
            {
                // The view's name must match a gesture config id.
                var id = view.Name;
                var config = configCollection.GetConfig(id);
                var model = modelFactory.Create(config);

                controllerFactory.Create(view, model);
            }
        }

        private bool ArePinsEnabled()
        {
            return false;
        }

        private void HideAllFarmPins(IList<GesturePinView> pinViews)
        {
            for (int i = 0; i < pinViews.Count; i++)
            {
                pinViews[i].IsVisible = false;
            }
        }

        [Inject]
        private Game.Characters.CharactersModel charactersModel;

        [Inject]
        private IGestureControllerFactory controllerFactory;

        [Inject]
        private IGestureModelFactory modelFactory;

        [Inject]
        private IGestureConfigCollection configCollection;
    }
}
