/*
 * Activates a career job: when the job is still new and its config carries a non-zero cost with a
 * resource, that cost is applied as an in-game transaction, and then the job is promoted to its
 * next state. ExecutionErrors is the gate here. It allows only new jobs and reports whatever
 * errors resUtils finds for paying the configured cost against resModel.
 */
using System;
using System.Linq;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerActivateJobCommand : Command
    {
        [Inject] private IResourceUtils resUtils;
        [Inject] private IGameResourceModel resModel;

        private readonly CareerJobModel job;

        public CareerActivateJobCommand(ICareerJobModel job)
        {
            // Only a concrete CareerJobModel is accepted; any other ICareerJobModel
            // implementation, or null, makes this cast yield null and the constructor throw.
            this.job = job as CareerJobModel;

            if (this.job == null)
            {
                throw new ArgumentNullException();
            }
        }
        
        public override CommandResult Execute()
        {
            // A missing cost, a cost without a resource, or a zero value skips the charge but not
            // the promotion below.
            if (this.job.IsNew 
                && this.job.Config.Cost != null
                && this.job.Config.Cost.resource != null 
                && this.job.Config.Cost.Value != 0) 
            {
                this.resUtils.ApplyTransactions(new TransactionBatch(){ transaction = new[] { this.job.Config.Cost }, type = TransactionBatchType.InGame });
            }
            
            // Promotion runs whether or not a cost was charged, so a free new job still moves on
            // to its next state.
            this.job.Promote();
            
            return new CommandResult(true, true);
        }
        
        public override CommandError[] ExecutionErrors
        {
            get
            {
                if (!this.job.IsNew)
                {
                    return new CommandError[]{new CommandError("Jon can not be activated from state: " + this.job.CurrentStateName)};
                }
                
                return this.resUtils.GetApplyTransactionsErrors(this.job.Config.Cost, this.resModel);
            }
        }
    }
}
