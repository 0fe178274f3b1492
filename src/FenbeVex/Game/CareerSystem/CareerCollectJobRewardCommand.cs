/*
 * Collects a career job's reward in one of two ways chosen by its state, then promotes the job. In
 * Reward state the configured rewards are granted together with the career's accumulated cash and
 * follower bonuses. In PercentReward state nothing is granted; the cash and follower reward
 * amounts are instead added to the per-career bonus counters in local storage. ExecutionErrors
 * permits only these two states.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerCollectJobRewardCommand : Command
    {
        [Inject] private ICareerLocalStorageEntity storage;
        [Inject] private ICareerModel careerModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private IGameResourceModel resModel;

        private readonly CareerJobModel job;

        public CareerCollectJobRewardCommand(ICareerJobModel job)
        {
            // As in the activate command, a job that is not a CareerJobModel, including null, is
            // rejected with ArgumentNullException.
            this.job = job as CareerJobModel;

            if (this.job == null)
            {
                throw new ArgumentNullException();
            }
        }

        public override CommandResult Execute()
        {
            if (this.job.InState(CareerJobState.Reward))
            {
                this.CollectReward();
            }
            else if (this.job.InState(CareerJobState.PercentReward))
            {
                this.CollectPercentReward();
            }
            
            // Promote is called for every state Execute is reached in, and ExecutionErrors is what
            // keeps states other than Reward and PercentReward out.
            this.job.Promote();
            
            return new CommandResult(true, true);
        }

        private void CollectReward()
        {
            var bonusRewards = new List<GameResourceTransaction>();

            // Cash is matched by resource id and followers by resource type, so several follower
            // resources can each get a bonus while other rewards get none. Example: a cash reward
            // of 100 with a careerModel cash bonus of 20 gives a bonus transaction of 20 here and
            // the configured 100 in the second batch.
            foreach (var rewardTransaction in this.job.Config.Rewards)
            {
                if (rewardTransaction.resource.id == (int)GameResourceEnum.Cash)
                {
                    var bonusCash = this.careerModel.GetCashBonus(this.job.Config.CareerType);
                    var trans = new GameResourceTransaction(rewardTransaction.resource, bonusCash);
                    bonusRewards.Add(trans);
                }
                else if (rewardTransaction.resource.type == GameResourceType.FollowerPoints)
                {
                    var bonusFolowers = this.careerModel.GetFollowersBonus(this.job.Config.CareerType);
                    var trans = new GameResourceTransaction(rewardTransaction.resource, bonusFolowers);
                    bonusRewards.Add(trans);
                }
            }

            // Bonuses go out as their own batch before the configured rewards, and both batches
            // use InGameWithoutDropItem.
            this.resUtils.ApplyTransactions(new TransactionBatch {transaction = bonusRewards.ToArray(), type = TransactionBatchType.InGameWithoutDropItem});
            
            this.resUtils.ApplyTransactions(new TransactionBatch {transaction = this.job.Config.Rewards.ToArray(), type = TransactionBatchType.InGameWithoutDropItem});
        }
        
        private void CollectPercentReward()
        {
            foreach (var rewardTransaction in this.job.Config.Rewards)
            {
                if (rewardTransaction.resource.id == (int)GameResourceEnum.Cash)
                {
                    // Each matching reward's minValue is added to the stored counter, so repeated
                    // percent rewards accumulate in storage for this career type.
                    this.storage.GetSotage(this.job.Config.CareerType).CashBonus += rewardTransaction.minValue;
                }
                else if (rewardTransaction.resource.type == GameResourceType.FollowerPoints)
                {
                    this.storage.GetSotage(this.job.Config.CareerType).FollowersBonus += rewardTransaction.minValue;
                }
            }
        }
        
        public override CommandError[] ExecutionErrors
        {
            get
            {
                // Any state other than Reward or PercentReward yields a single error naming the
                // current state; otherwise the base errors apply.
                if (!this.job.InState(CareerJobState.Reward) && !this.job.InState(CareerJobState.PercentReward))
                {
                    return new CommandError[]{new CommandError("Reward can not be collected from job state " + this.job.CurrentStateName)};
                }
                
                return base.ExecutionErrors;
            }
        }
    }
}
