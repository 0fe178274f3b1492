/*
 * Handles the revive button for a romance character, first making sure a free romance slot exists.
 * If no slot is free, a confirmation popup offers to buy one: buying opens the revive popup, and
 * declining ends the action. The revive popup runs a RomanceReviveCommand and refreshes the
 * character's view on success. The action stays running until the decline, revive or cancel path
 * calls EndAction.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.GameResourceSystem;
    using FenbeVex.Controller;
    using FenbeVex.Enums;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using FenbeVex.UI;
    using FenbeVex.UserResourceEngine.Models;
    using Hollywood.Views.RomanceViews;
    using NodeCanvas.Framework;

    public class HandleRomanceReviveButtonClickedAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        /// <summary>
        /// The on-screen view for the character, which is re-filled after a successful revive.
        /// </summary>
        [BlackboardOnly]
        public BBParameter<IRomanceCharacterView> romanceCharacterView;

        [Inject]
        private PopUpManager popUpManager;

        [Inject]
        private IContainer container;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Handle revive for " + character; }
        }

        protected override void OnExecute()
        {
            RomanceSlotUpgradeHelper romanceSlotUpgradeHelper = new RomanceSlotUpgradeHelper();
            romanceSlotUpgradeHelper.Inject();

            var canAddRomanceCharacterSlot = romanceSlotUpgradeHelper.CanAddNewRomanceCharacter;
            if (!canAddRomanceCharacterSlot)
            {
                var romanceSlotCost = romanceSlotUpgradeHelper.RomanceSlotUpgradeCost;
                IUpgradeRelationshipSlotConfirmationPopup confirmPopup = popUpManager.Show<IUpgradeRelationshipSlotConfirmationPopup>(null, true, true);
                confirmPopup.SetData(romanceSlotCost);

                // When the slot cannot be paid for, an out-of-resource popup for diamonds opens.
                // The confirmation popup stays open, so the action keeps running.
                confirmPopup.OnAccept += () =>
                {
                    if (romanceSlotUpgradeHelper.CanPurchaseRomanceSlot)
                    {
                        romanceSlotUpgradeHelper.PurchaseRomanceSlot();
                        confirmPopup.Hide();

                        ShowRevivePopup();
                    }
                    else
                    {
                        IOutOfResourcePopup outOfResourcePopup = popUpManager.Show<IOutOfResourcePopup>();
                        outOfResourcePopup.InitView(GameResourceEnum.Diamonds);
                    }
                };
                confirmPopup.OnDecline += () =>
                {
                    confirmPopup.Hide();
                    EndAction(true);
                };
            }
            else
            {
                ShowRevivePopup();
            }
        }

        /// <summary>
        /// Builds the revive view data for the character through an injected helper and shows the
        /// revive popup with it. The handlers below decide when the action ends.
        /// </summary>
        private void ShowRevivePopup()
        {
            RomanceCharacterReviveViewDataHelper viewDataHelper = new RomanceCharacterReviveViewDataHelper();

            container.Inject(viewDataHelper);

            RomanceCharacterReviveViewData viewData = viewDataHelper.Get(character.value.id);
            IRomanceRevivePopup revivePopup = popUpManager.Show<IRomanceRevivePopup>(null, true, true);
            revivePopup.SetData(viewData);

            revivePopup.reviveButtonEvent += () =>
            {
                // A non-null candidate means another character would have to be broken up with,
                // and the model picks a different revive transaction for that case.
                string breakupCandidate = model.GetOtherCharacterToBreakupToGetEngaged(character.value.id);
                bool breakup = breakupCandidate != null;
                GameResourceTransaction resourceTransaction = model.GetReviveTransaction(breakup);

                var command = new RomanceReviveCommand(character.value.id, resourceTransaction);
                command.Inject();

                // If the command cannot execute, a diamonds out-of-resource popup appears and the
                // revive popup stays open for another try.
                if (command.CanExecute)
                {
                    commandExecutor.Execute(command);

                    RomanceInterestCharacterViewDataHelper viewDataHelper1 = new RomanceInterestCharacterViewDataHelper();

                    container.Inject(viewDataHelper1);
                    RomanceCharacterViewData newData = viewDataHelper1.Get(character.value.id);
                    // The view is uninitialized before new data is set. That data comes from a
                    // separately injected interest-view helper.
                    romanceCharacterView.value.Uninit();
                    romanceCharacterView.value.SetData(newData);

                    revivePopup.Hide();
                    EndAction(true);
                }
                else
                {
                    IOutOfResourcePopup outOfResourcePopup = popUpManager.Show<IOutOfResourcePopup>();
                    outOfResourcePopup.InitView(GameResourceEnum.Diamonds);
                }
            };

            revivePopup.cancelButtonEvent += () =>
            {
                revivePopup.Hide();
                EndAction(true);
            };
        }
    }
}
