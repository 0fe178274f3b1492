/*
 * Skips a career job's wait timer by paying the price that CareerJobViewModel.GetSkipPrice
 * returns. Execute applies that price as an in-game transaction. Then, only if the job is in Wait
 * state, it reports the skip to the tracking helper and promotes the job. ExecutionErrors checks
 * the Wait state first and only then asks resUtils whether the current skip price can be paid.
 */
using System;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerJobSkipTimerCommand : Command
    {
        [Inject] private ICareerLocalStorageEntity storage;
        [Inject] private ICareerModel careerModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private IGameResourceModel resModel;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private Configs.GameConfig gameConfig;
        [Inject] private IGameResourceCollection collection;
        [Inject] private CareerTrackingHelper trackingHelper;
        
        private ICareerJobModel job;
        /// <summary>
        /// The view model is the source of the skip price; only job is null-checked by the
        /// constructor.
        /// </summary>
        private CareerJobViewModel model;

        public CareerJobSkipTimerCommand(ICareerJobModel job, CareerJobViewModel model)
        {
            if (job == null)
            {
                throw new ArgumentNullException();
            }
            this.job = job;
            this.model = model;
        }

        public override CommandResult Execute()
        {
            // The price is requested again rather than reused from ExecutionErrors, so the amount
            // charged is the one computed at execution time.
            var transaction = this.model.GetSkipPrice();
            this.resUtils.ApplyTransaction(transaction, TransactionBatchType.InGame);

            // The charge above comes before this state check, and tracking receives the same
            // transaction that was charged.
            if (this.job.InState(CareerJobState.Wait))
            {
                this.trackingHelper.SkipTimer(this.job, transaction);
                this.job.Promote();
            }

            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                CommandError[] errors = new CommandError[0];
                
                if (!job.InState(CareerJobState.Wait))
                {
                    errors = new[] {new CommandError("not in a skip state")};
                }
                else
                {
                    // Affordability is checked only for a job already in Wait state; any other
                    // state returns the single state error.
                    var trans = this.model.GetSkipPrice();
                    errors = this.resUtils.GetApplyTransactionsErrors(trans, this.resModel);
                }
                
                return errors;
            }
        }
    }
}
