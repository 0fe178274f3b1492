/*
 * Wraps one pin's data and turns player actions into commands keyed by the pin id. Start goes
 * through the general executor, while skip and collect go through the resource command executor,
 * and only skip reports success back.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.FarmSystem
{
    public class FarmPinModel : Injectable, IModel, IFarmPinModel
    {
        [Inject]
        private ICommandExecutor commandExecutor;
        
        [Inject]
        private Assets.FenbeVex.Game.GameResourceSystem.Utils.IResourceCommandExecutor resourceCommandExecutor;
        
        public FarmPinModel(FarmPinConfig config, FarmPinStateData stateData)
        {
            // The wrapper keeps the state object it is given, so later commands that change that
            // object are visible through DataWrapper.
            this.DataWrapper = new FarmPinDataWrapper(config, stateData);
        }
        
        public FarmPinDataWrapper DataWrapper { get; private set; }

        public void StartFarming()
        {
            var command = new FarmPinStartCommand(DataWrapper.Id);
            this.commandExecutor.Execute(command);
        }

        public bool SkipFarming()
        {
            var command = new FarmPinSkipCommand(this.DataWrapper.Id);
            return this.resourceCommandExecutor.Execute(command);
        }

        public void CollectReward()
        {
            var command = new FarmPinCollectCommand(this.DataWrapper.Id);
            this.resourceCommandExecutor.Execute(command);
        }
    }
}
