/*
 * Unlocks every slot whose configured unlockPrice is zero or less and that the model has not
 * already unlocked. A slot's id is its index in the view model's slot config array, and
 * UnlockAppointmentSlotCommand uses the same id for paid slots.
 */
using System.Collections.Generic;
using FenbeVex.IoC.Commands;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;


namespace FenbeVex.RelationshipSystem
{
    public class InitAppointmentSlotCommand : Command
    {
        [Inject]
        private RomanticAppointmentsModel model;
        [Inject]
        private RomanticAppointmentsViewModel viewModel;    
    
        private int slotId;
        private int price;

        public InitAppointmentSlotCommand()
        {
          
        }

        public override CommandError[] ExecutionErrors => GetErrors();

        public override bool ShouldFlush => true;

        public override CommandResult Execute()
        {
            if (!CanExecute)
            {
                return new CommandResult(false, false);
            }

            for(int i=0;i<viewModel.SlotsConfig.slots.Length;i++)
            {
                RomanticAppointmentSlot slot = viewModel.SlotsConfig.slots[i];
                // The Contains check makes a repeated run leave already unlocked slots alone; for
                // example, with prices 0, 0, 100, only slots 0 and 1 are unlocked here.
                if(slot.unlockPrice<=0 && !model.availdableSlots.Contains(i))
                {
                    model.UnlockSlot(i);
                }
            }
            return new CommandResult(true, true);
        }

        private CommandError[] GetErrors()
        {
            List<CommandError> errors = new List<CommandError>();
            return errors.ToArray();
        }
    }
}
