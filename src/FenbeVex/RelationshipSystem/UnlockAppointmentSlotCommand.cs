/*
 * Unlocks an appointment slot in exchange for diamonds. GetErrors requires the slot to be still
 * locked, the slot before it to be unlocked, and the price to be no more than the current diamond
 * count. Execute then unlocks the slot, charges the price as a negative Diamonds transaction and
 * logs the unlock.
 */
using System.Collections.Generic;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Localization;
using FenbeVex.Utilities;
using UnityEngine;


namespace FenbeVex.RelationshipSystem
{
    public class UnlockAppointmentSlotCommand : Command
    {
        [Inject]
        private RomanticAppointmentsModel model;
        [Inject]
        private IGameResourceModel resourceModel;
        [Inject]
        private IGameResourceCollection gameResourceCollection;        
        [Inject]
        private IResourceUtils resourceUtils;    
        [Inject]
        private ITrackingUtilities track;    
    
        private int slotId;
        private int price;

        public UnlockAppointmentSlotCommand(int slotId,int price)
        {
            this.slotId = slotId;
            this.price = price;
        }

        public override CommandError[] ExecutionErrors => GetErrors();

        public override bool ShouldFlush => true;

        public override CommandResult Execute()
        {
            if (!CanExecute)
            {
                return new CommandResult(false, false);
            }

            // The slot is unlocked before the charge is applied; with a price of 0 the batch is
            // empty and nothing is charged.
            model.UnlockSlot(slotId);


            List<BaseGameTransaction> transactions = new List<BaseGameTransaction>();

            if(price>0)
            {
                // A price of 50 becomes a Diamonds transaction of -50.
                transactions.Add(GameResourceEnum.Diamonds.ToTransaction(gameResourceCollection,-price));
            }

            resourceUtils.ApplyTransactions(new TransactionBatch()
            {
                transaction = transactions.ToArray(),
                type = TransactionBatchType.InGame
            });
            track.UnlockAppointmentSlot(slotId,price);



            return new CommandResult(true, true);
        }

        private CommandError[] GetErrors()
        {
            List<CommandError> errors = new List<CommandError>();

            if(model.availdableSlots.Contains(slotId))
            {
                errors.Add(new CommandError(string.Format("slot with id {0} is already unlocked",slotId)));
            }

            // Slots unlock in order, so slot 3 needs slot 2. Slot 0 would need slot -1 and fails
            // here unless the set holds -1; InitAppointmentSlotCommand unlocks slots with no price
            // without this check.
            int prevSlotId = slotId-1;
            if(!model.availdableSlots.Contains(prevSlotId))
            {
                errors.Add(new CommandError(string.Format("slot with id {0} is not ready to unlock. unlock the slot before first.",slotId)));
            }

            int diamonds = resourceUtils.GetValue(GameResourceEnum.Diamonds, false);
            // The error carries the Diamonds config and the price, for example a price of 50
            // against a balance of 30 diamonds.
            if(price > diamonds)
            {
                errors.Add(new ResourceError(GameResourceEnum.Diamonds.ResourceEnumToConfig(gameResourceCollection),price,string.Empty));
            }
            return errors.ToArray();
        }
    }
}
