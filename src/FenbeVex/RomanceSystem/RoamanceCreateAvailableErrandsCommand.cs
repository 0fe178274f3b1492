/*
 * For each errand type the model reports as missing, adds one randomly chosen errand config of
 * that type as available. Configs whose id matches an already active errand are left out of the
 * draw.
 */
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RoamanceCreateAvailableErrandsCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;

        public override CommandResult Execute()
        {
            var missingErrandTypes = romanceModel.ErrandModel.GetMissingAvailableErrandTypes();
            
            foreach (var missingErrandType in missingErrandTypes)
            {
                var errandsOfType = romanceModel.ErrandModel.GetConfigs(missingErrandType);
                // Active errands are read again for every missing type rather than once before the
                // loop.
                var activeErrands = romanceModel.ErrandModel.GetActiveErrands();
                
                foreach (var activeErrand in activeErrands)
                {
                    var errand = errandsOfType.Find(x => x.id == activeErrand.id);
                    
                    if(errand != null)
                        errandsOfType.Remove(errand);
                }
                
                // When every config of the type matches an active errand, the list is empty and
                // nothing is added for that type.
                if (errandsOfType.Count > 0)
                {
                    // The integer overload of Random.Range excludes its maximum, so with 3
                    // remaining configs the index is 0, 1 or 2.
                    var randomErrandIndex = UnityEngine.Random.Range(0, errandsOfType.Count);
                    var errand = errandsOfType[randomErrandIndex];
                    
                    romanceModel.ErrandModel.AddAvailableErrand(errand);
                }
            }
            
            return new CommandResult(true, true);
        }
    }
}
