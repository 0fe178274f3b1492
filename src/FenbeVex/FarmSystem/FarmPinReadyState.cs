/*
 * Final state of the cycle: it shows the collect animation, and on click it collects the reward
 * and advances, which wraps the controller back to the idle state.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public class FarmPinReadyState : Injectable, IState, IController, IFarmPinState
    {
        private IFarmPinController controller;
        
        public void Enter(IFarmPinController controller)
        {
            this.controller = controller;

            var view = this.controller.View;
            view.PlayAnimation("Collect");
            view.onCollectClick += CollectClickHandler;
        }

        public void Exit()
        {
            controller.View.onCollectClick -= CollectClickHandler;
        }

        private void CollectClickHandler()
        {
            // Collect resets the start time to 0, which is what keeps the idle state entered next
            // from passing straight on again.
            this.controller.Model.CollectReward();

            this.controller.NextState();
        }
    }
}
