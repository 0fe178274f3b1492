/*
 * Moves an appointment from the model's available list into a given slot and starts its timer.
 * GetErrors refuses the move when the appointment is not in the available list or when the slot
 * already holds an appointment. Execute marks the appointment Active, which stamps statedAt with
 * the current time. It then removes the appointment from the available list, adds it to the slot
 * and logs the start for tracking.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using System.Collections.Generic;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    public class AddAppointmentsToSlotCommand : Command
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
        private ITimeProvider timeProvider;   
        [Inject]
        private ITrackingUtilities track;  
        [Inject]
        private IRomanticAppointmentUtilis romanticHelper;
        private int slot;
        private RomanticAppointmentVO appointment;

        public AddAppointmentsToSlotCommand(int slot, RomanticAppointmentVO appointment)
        {
            this.slot = slot;
            this.appointment = appointment;
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                return GetErrors();
            }
        }

        public override bool ShouldFlush
        {
            get
            {
                return true;   
            }
        }

        public override CommandResult Execute()
        {
            if (!CanExecute)
            {
                return new CommandResult(false, false);
            }

            // Setting Active first stamps statedAt with the current time; IsReadyToCollect and
            // TimeLeft measure the appointment's duration from this moment, so the collection
            // timer starts here.
            romanticHelper.UpdateState(appointment, AppointmentStateEnum.Active);

            model.availableAppointments.Remove(appointment);
            model.AddActiveAppointment(slot, appointment);
            track.StartAppointment(appointment.id);

            return new CommandResult(true, true);
        }
        
        private CommandError[] GetErrors()
        {
            List<CommandError> errors = new List<CommandError>();

            // Both checks always run, so the returned array can hold both errors at once.
            if(!model.availableAppointments.Contains(appointment))
            {
                errors.Add(new AppointmentError(CommandError.ErrorCode.NotAvailable,string.Format("appointment {0} could not be found in list of available appointments",appointment.id)));
            }

            if(model.HasActiveAppointment(slot))
            {
                errors.Add(new AppointmentError(CommandError.ErrorCode.SlotOccupied,string.Format("slot {0} is already occupied",slot)));
            }

            return errors.ToArray();
        }
    }
}
