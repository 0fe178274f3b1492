/*
 * Delivers a career job that is waiting for gear: Execute applies the config's WaitingCost as an
 * in-game transaction and promotes the job. ExecutionErrors allows only the Gear state. When a
 * non-zero waiting cost with a resource is configured, it returns resUtils' errors for paying that
 * cost against resModel, and otherwise falls back to the base errors.
 */
using System;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerDeliverJobCommand : Command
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

        public CareerDeliverJobCommand(ICareerJobModel job)
        {
            // Unlike the activate and collect commands, any ICareerJobModel implementation is
            // accepted here; only null is rejected.
            if (job == null)
            {
                throw new ArgumentNullException();
            }
            this.job = job;
        }

        public override CommandResult Execute()
        {
            this.resUtils.ApplyTransaction(job.Config.WaitingCost, TransactionBatchType.InGame);
            
            this.job.Promote();

            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                if (!this.job.InState(CareerJobState.Gear))
                {
                    return new[]{new CommandError("Not Gear state")};
                }
                
                // A missing cost, a cost without a resource, or a zero value skips the
                // affordability check entirely.
                if (job.Config.WaitingCost != null 
                    && job.Config.WaitingCost.resource != null 
                    && job.Config.WaitingCost.Value != 0)
                {
                    return this.resUtils.GetApplyTransactionsErrors(this.job.Config.WaitingCost, this.resModel);
                }
                
                return base.ExecutionErrors;
            }
        }
    }
}
