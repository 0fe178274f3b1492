/*
 * Buys a relationship slot upgrade through a newly created RomanceSlotUpgradeHelper, which is
 * injected first so its dependencies are set, and then ends immediately.
 */
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class UpgradeReleationshipSlotAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<bool> saveIsConfirmedAs;
        
        protected override string info => "Upgrade relationship slot " + saveIsConfirmedAs;
        
        protected override void OnExecute()
        {
            var helper = new RomanceSlotUpgradeHelper();
            helper.Inject();
            helper.PurchaseRomanceSlot();
            
            EndAction();
        }
    }
}
