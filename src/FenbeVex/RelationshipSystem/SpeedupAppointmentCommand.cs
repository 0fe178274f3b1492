/*
 * Ends an appointment's wait early in exchange for a price. GetErrors asks the resource utilities
 * whether the view model's speedup transaction can be applied to the current resources. Execute
 * fetches that transaction once and moves the appointment's start time back through the helper. It
 * then applies the transaction as an in-game batch and logs the speedup.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    public class SpeedupAppointmentCommand : Command
    {
        [Inject]
        private RomanticAppointmentsModel model;
        [Inject]
        private IGameResourceModel resourceModel;
        [Inject]
        private IResourceUtils resourceUtils;    
        [Inject]
        private ITimeProvider timeProvider;   
        [Inject]
        private RomanticAppointmentsViewModel viewModel;   
        [Inject]
        private ITrackingUtilities track;  
        [Inject]
        private IRomanticAppointmentUtilis romanticHelper;
        private RomanticAppointmentVO appointment;

        public SpeedupAppointmentCommand(RomanticAppointmentVO vo)
        {
            appointment = vo;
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

            // The transaction is fetched before Speedup changes statedAt, and this single object
            // is both applied and tracked.
            var transaction = viewModel.GetSpeedupTransaction(appointment);

            // The state type stays Active; the appointment is still collected through
            // CollectAppointmentSlotCommand.
            romanticHelper.Speedup(appointment);
            resourceUtils.ApplyTransactions(new TransactionBatch()
            {
                transaction = new BaseGameTransaction[] { transaction },
                type = TransactionBatchType.InGame
            });
            
            // The value is negated for tracking, so a transaction of -20 is logged as 20.
            track.SpeedupAppointment(appointment.id,-transaction.Value);

            return new CommandResult(true, true);
        }
        
        private CommandError[] GetErrors()
        {
            return resourceUtils.GetApplyTransactionsErrors(viewModel.GetSpeedupTransaction(appointment),resourceModel);
        }
    }
}
