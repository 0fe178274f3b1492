/*
 * On Start, injects this view's dependencies first, because the mediator is one of them, then
 * hands every active FarmPinView on this object or below it to the mediator to create pin
 * controllers.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace FenbeVex.FarmSystem
{
    public class FarmPinGroupView : View
    {
        [Inject]
        private IFarmPinsMediator farmPinsMediator;

        private void Start()
        {
            this.InjectMono();

            var farmPinViews = this.transform.GetComponentsInChildren<FarmPinView>();
            this.farmPinsMediator.TrytoCreatePinControllers(farmPinViews);
        }
    }
}
