/*
 * Formats and sends analytics events for career jobs, training, gates, spent energy, timer skips
 * and level-ups through the tracking utilities. Job events use the "Career" category, an action
 * built from the job's career type and job type, and the config id as label. Among them, only job
 * completion sends a non-zero value, the cash reward.
 */
namespace FenbeVex.Game.CareerSystem
{
    using UserResourceEngine.Models;
    using FenbeVex.IoC;
    using Utilities;

    public class CareerTrackingActions : Injectable
    {
        [Inject]
        private ITrackingUtilities trackingUtilities;
        
        [Inject]
        private ICareerLocalStorageEntity careerStorage;
        
        [Inject] 
        private ICareerModel careerModel;
        
        /// <summary>
        /// Each template takes the career type, then the job type. For example, "Completed {0} {1}"
        /// with Fashion and Training gives "Completed Fashion Training".
        /// </summary>
        private const string JOB_ADDED = "Added {0} {1}";
        private const string JOB_STARTED = "Started {0} {1}";
        private const string JOB_COMPLETED = "Completed {0} {1}";
        private const string JOB_FAILED = "Failed {0} {1}";
        private const string LEVEL_UP = "{0} Level {1}";

        public void JobAdded(CareerJobModel newJob)
        {
            var action = FormatAction(JOB_ADDED, newJob);
            var identifier = newJob.Config.Id;
            trackingUtilities.CustomEvent("Career", action, identifier, 0);
        }

        public void JobStarted(CareerJobModel job)
        {
            var action = FormatAction(JOB_STARTED, job);
            var identifier = job.Config.Id;
            trackingUtilities.CustomEvent("Career", action, identifier, 0);
        }
        
        public void JobStartedSpendMoney(CareerJobModel job)
        {
            // Reported as a purchase costing the job config's Cost.
            trackingUtilities.TrackPurchase("Career Start Job", job.Config.Id, job.Config.Cost);
        }

        public void JobFailed(CareerJobModel job)
        {
            var action = FormatAction(JOB_FAILED, job);
            var identifier = job.Config.Id;
            trackingUtilities.CustomEvent("Career", action, identifier, 0);
        }

        public void JobCompleted(CareerJobModel job)
        {
            var action = FormatAction(JOB_COMPLETED, job);
            var identifier = job.Config.Id;
            // The cash reward from the career model becomes the event value, where the other job
            // events send 0.
            var cash = careerModel.GetCashReward(job);
            trackingUtilities.CustomEvent("Career", action, identifier, cash);
        }

        /// <summary>
        /// Uses the same completed template as regular jobs; the job type in the text tells them
        /// apart.
        /// </summary>
        public void TrainigCompleted(CareerJobModel job)
        {
            var action = FormatAction(JOB_COMPLETED, job);
            var identifier = job.Config.Id;
            trackingUtilities.CustomEvent("Career", action, identifier, 0);
        }

        private string FormatAction( string action, CareerJobModel newJob )
        {
            var type = newJob.Config.CareerType;
            var jobType = newJob.Config.JobType;
            return string.Format( action, type, jobType )
                ;
        }
        /// <summary>
        /// Reads the energy spent on this job's config from storage. Nothing is sent when the
        /// amount is zero or negative, so only jobs that consumed energy are reported.
        /// </summary>
        public void JobCollectedSpendEnergy(CareerJobModel job)
        {
            var identifier = job.Config.Id;
            var spent = careerStorage.GetJobSpentEnergy( job.Config );
            if (spent <= 0)
            {
                return;
            }
            trackingUtilities.CustomEvent( "Energy Spent", "Career Job Completed", identifier, spent);
        }

        public void JobFailedSpendEnergy(CareerJobModel job)
        {
            var identifier = job.Config.Id;
            var spent = careerStorage.GetJobSpentEnergy( job.Config );
            if (spent <= 0)
            {
                return;
            }
            trackingUtilities.CustomEvent( "Energy Spent", "Career Job Failed", identifier, spent);
        }

        public void CareerGate(string gate)
        {
            trackingUtilities.CustomEvent("Career", "Gates", gate, 0);
        }

        public void SkipTimer( ICareerJobModel job, GameResourceTransaction cost )
        {
            trackingUtilities.TrackPurchase("Career Skip Timer", job.Config.Id, cost);
        }

        /// <summary>
        /// The text goes in the label slot, e.g. career name Photography at level 3 gives
        /// "Photography Level 3".
        /// </summary>
        public void CareerLevelUp( string careerName, int level )
        {
            var action = string.Format( LEVEL_UP, careerName, level );
            trackingUtilities.CustomEvent("Career", "Level Up", action, 0);
        }
    }
}
