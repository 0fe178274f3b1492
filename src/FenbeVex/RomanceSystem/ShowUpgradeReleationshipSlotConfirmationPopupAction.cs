/*
 * Asks the player to confirm buying a relationship slot upgrade, showing the cost from
 * RomanceSlotUpgradeHelper. On accept, it ends with true if the slot can be bought; otherwise it
 * opens the out-of-resource popup for diamonds and keeps the confirmation open. On decline, it
 * ends with false.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.IoC;
using FenbeVex.UI;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class ShowUpgradeReleationshipSlotConfirmationPopupAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<bool> saveIsConfirmedAs;
        
        [FenbeVex.IoC.Inject]
        private PopUpManager popUpManager;

        protected override string info => "Show relationship upgrade confirmation popup and save " +
                                          saveIsConfirmedAs;
        
        /// <summary>
        /// Kept as a field so that End can hide the popup from either callback.
        /// </summary>
        private IUpgradeRelationshipSlotConfirmationPopup confirmPopup;

        protected override void OnExecute()
        {
            var helper = new RomanceSlotUpgradeHelper();
            helper.Inject();
            var cost = helper.RomanceSlotUpgradeCost;
            
            confirmPopup = popUpManager.Show<IUpgradeRelationshipSlotConfirmationPopup>();
            confirmPopup.SetData(cost);
            confirmPopup.OnAccept += () =>
            {
                // Affordability is checked when the player accepts, not when the popup opens.
                if (helper.CanPurchaseRomanceSlot)
                    End(true);
                else
                {
                    var confirmOutOfResourcePopup = popUpManager.Show<GameResourceSystem.IOutOfResourcePopup>(null, true, false, false, true);
                    confirmOutOfResourcePopup.InitView(Enums.GameResourceEnum.Diamonds);
                }
            };
            confirmPopup.OnDecline += () => { End(false); };
        }

        /// <summary>
        /// Writes the answer, hides the confirmation popup and only then ends the action, so the
        /// graph continues with the value already stored.
        /// </summary>
        private void End(bool valueToSave)
        {
            saveIsConfirmedAs.value = valueToSave;
            confirmPopup.Hide();
            
            EndAction();
        }
    }
}
