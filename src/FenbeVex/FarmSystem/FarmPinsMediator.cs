/*
 * Decides whether farm pins are shown at all. When pins are enabled it builds one controller per
 * view through the factory; otherwise it hides every view.
 */
using System.Collections.Generic;
using Hollywood.Views.FarmViews;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public class FarmPinsMediator : IMediator, Injectable, IController, IFarmPinsMediator
    {
        [Inject]
        private IFarmPinControllerFactory controllerFactory;
        
        [Inject]
        private CharactersModel charactersModel;
        
        public void TrytoCreatePinControllers(IList<IFarmPinView> farmPinViews)
        {
            var arePinsEnabled = ArePinsEnabled();
            if (arePinsEnabled)
            {
                this.CreatePinControllers(farmPinViews);
            }
            else
            {
                HideAllFarmPins(farmPinViews);
            }
        }

        public void CreatePinControllers(IList<IFarmPinView> farmPinViews)
        {
            foreach (var farmPinView in farmPinViews)
            {
                // A null view or controller throws and stops the loop, so views after it get no
                // controller.
                if (farmPinView == null)
                {
                    throw new System.Exception("pinView is null");
                }
                
                // Each controller is already running once it is built, since its constructor
                // enters the first state.
                var farmPinController = this.controllerFactory.CreateObject(farmPinView);
                if (farmPinController == null)
                {
                    throw new System.Exception("pinController is null");
                }
            }
        }

        public void HideAllFarmPins(IList<IFarmPinView> farmPinViews)
        {
            for (int i = 0; i < farmPinViews.Count; i++)
            {
                farmPinViews[i].IsVisible = false;
            }
        }

        private bool ArePinsEnabled()
        {
            // As written this returns false, so TrytoCreatePinControllers always takes the hiding
            // branch.
            return false;
        }
    }
}
