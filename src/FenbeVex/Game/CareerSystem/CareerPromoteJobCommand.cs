/*
 * Advances a running career job by one state through Promote. ExecutionErrors throws for the New,
 * reward and Gear states, which other commands handle, and it reports an error while a Wait
 * state's duration has not yet passed.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerPromoteJobCommand : Command
    {
        [Inject]
        private ITimeProvider timeProvider;

        private readonly CareerJobModel job;

        public CareerPromoteJobCommand(ICareerJobModel job)
        {
            // Only the concrete CareerJobModel is accepted; null or any other implementation
            // throws ArgumentNullException.
            this.job = job as CareerJobModel;
            if (this.job == null)
            {
                throw new ArgumentNullException();
            }
        }

        public override CommandResult Execute()
        {
            job.Promote();
            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                CommandError[] result = new CommandError[0];

                if (job.IsNew)
                {
                    throw new Exception("Use CareerActivateJobCommand instead.");
                }

                if (job.InState(CareerJobState.Reward)
                    || job.InState(CareerJobState.PercentReward))
                {
                    throw new Exception("Use CareerCollectJobRewardCommand instead.");
                }

                if (job.InState(CareerJobState.Gear))
                {
                    throw new Exception("Use CareerDeliverJobCommand instead.");
                }

                // Example: a state started at 1000 with WaitingDuration 300. At 1200, 1300 > 1200
                // gives the error; from 1300 on the array stays empty.
                if (job.InState(CareerJobState.Wait))
                {
                    var time = timeProvider.Timestamp;
                    if (job.CurrentStateStartAt + job.Config.WaitingDuration > time)
                    {
                        result = new[]
                            {new CommandError("waiting time not over")};
                    }
                }

                return result;
            }
        }
    }
}
