/*
 * Collects the finished appointment in a slot. It checks that the slot holds an appointment whose
 * time is up, marks it Collected, clears the slot and puts the appointment back into the pool. It
 * then grants the reward from the appointment's config and logs the collection. GetErrors also
 * fills the appointment field as a side effect, but Execute reads the slot again rather than
 * relying on that value.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Configs;
using System.Collections.Generic;
using FenbeVex.Utilities;
using FenbeVex.Logging;

namespace FenbeVex.RelationshipSystem
{
    public class CollectAppointmentSlotCommand : Command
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
        private RomanticAppointmentsViewModel viewModel;    
        [Inject]
        private RomanticAppointmentConfigCollection romanticConfig;    
        [Inject]
        private ITrackingUtilities track;
        [Inject]
        private IRomanticAppointmentUtilis romanticHelper;
        [Inject]
        private ICrashReporter reporter;

        private int slot;
        private RomanticAppointmentVO appointment;

        public CollectAppointmentSlotCommand(int slot)
        {
            this.slot = slot;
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

            // Marking Collected increments timesDone and restamps statedAt before the appointment
            // leaves the slot; UpdateState does nothing if the appointment is already Collected.
            appointment = model.GetActiveAppointment(slot);            
            romanticHelper.UpdateState(appointment,AppointmentStateEnum.Collected);
            model.RemoveActiveAppointment(appointment,slot);


            // A failed pool insert is reported and then skipped; the reward below is still granted
            // and the collection is still tracked.
            try
            {
                model.AddAppointmentToPool(appointment);
            }
            catch (RomanticAppointmentException e)
            {
                reporter.ReportError(e.Message,e.StackTrace);
            }

            // The reward comes from the config matched to this appointment, and all of its
            // transactions are applied together in one in-game batch.
            var config = romanticConfig.GetConfig(appointment);
            var romanticReward = romanticConfig.GetReward(config);
            resourceUtils.ApplyTransactions(new TransactionBatch()
            {
                transaction = romanticReward.rewards.ToArray(),
                type = TransactionBatchType.InGame
            });
            
            track.CollectAppointment(appointment.id);

            return new CommandResult(true, true);
        }

        private CommandError[] GetErrors()
        {
            List<CommandError> errors = new List<CommandError>();

            // Readiness is checked only for an occupied slot. The error message includes TimeLeft:
            // for example, an appointment started at 1000 with a duration of 600 shows 300 when
            // the time is 1300.
            if(model.HasActiveAppointment(slot))
            {
                appointment = model.GetActiveAppointment(slot);
                if(!romanticHelper.IsReadyToCollect(appointment))
                {
                    errors.Add(new AppointmentError(CommandError.ErrorCode.NotReadyToCollect,string.Format("appointment {0} in slot {1} is not ready to collect, collectable in {2} s",appointment.id,slot,romanticHelper.TimeLeft(appointment))));
                }
            }
            else
            {
                errors.Add(new AppointmentError(CommandError.ErrorCode.SlotEmpty,string.Format("there is no appointment in slot {0}",slot)));
            }

            return errors.ToArray();
        }
    }
}
