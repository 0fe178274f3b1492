/*
 * Builds a pin model from its config and saved state, and creates a blank state entry first when
 * the pin has none.
 */
using Hollywood.Models;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public class FarmPinModelFactory : IFactory, IFarmPinModelFactory
    {
        [Inject]
        private GlobalModel globalModel;
        
        [Inject]
        private ICommandExecutor commandExecutor;
        
        [Inject]
        private IFarmPinConfigCollection farmPinConfigCollection;

        public IFarmPinModel Create(string id)
        {
            var config = farmPinConfigCollection.GetConfig(id);
            var states = globalModel.farmPinStates.states;
            if (!states.TryGetValue(id, out var stateData))
            {
                this.commandExecutor.Execute(new FarmPinResetCommand(id));
                // The entry is read straight after Execute, so this relies on the executor having
                // run FarmPinResetCommand, which adds the entry, before Execute returns.
                stateData = states[id];
            }

            var model = new FarmPinModel(config, stateData);
            model.Inject();

            return model;
        }
    }
}
