/*
 * Connects career model events to the tracking actions, choosing which events to send for each job
 * outcome. Init creates and injects the actions object and subscribes, so it must run before
 * SkipTimer or the other tracking methods. Gate tracking is made one-off by recording a checkpoint
 * for each gate before sending its event.
 */
namespace FenbeVex.Game.CareerSystem
{
    using FenbeVex.CheckpointSystem;
    using UserResourceEngine.Configs;
    using FenbeVex.IoC;
    using FenbeVex.Localization;
    using UserResourceEngine.Models;
    using FenbeVex.Controller;
    
    public class CareerTrackingHelper : Injectable
    {
        [Inject]
        private ICareerModel careerModel;

        [Inject]
        private ICheckpointModel checkpointModel;

        [Inject]
        private ICommandExecutor commandExecutor;
        
        private CareerTrackingActions trackingAction;
        
        internal void Init()
        {
            trackingAction = new CareerTrackingActions();
            trackingAction.Inject();
            
            careerModel.OnJobAdded += HandleJobAdded;
            careerModel.OnJobActived += HandleJobActivated;
            careerModel.OnJobComplete += HandleJobComplete;
        }

        internal void SkipTimer(ICareerJobModel job, GameResourceTransaction cost)
        {
            trackingAction.SkipTimer( job, cost );
        }

        public void TrackingGateReached(bool isGateReached, CareerType careerType)
        {
            if(isGateReached)
            {
                var gateIndex = careerModel.GetGateIndex(careerType);
                // An index of -1 means there is no gate to record for this career, so nothing is
                // tracked.
                if (gateIndex == -1)
                {
                    return;
                }
                // For example, Photography at gate 2 gives the key "career_gate_Photography_2".
                var gateCheckpointKey = $"career_gate_{careerType.ToString()}_{gateIndex}";

                // The checkpoint is updated before the event is sent. Once it is recorded, later
                // calls for the same gate skip tracking.
                if(!checkpointModel.IsReached(gateCheckpointKey, 0))
                {
                    var updateCheckpointCommand = new UpdateCheckpointCommand(gateCheckpointKey);
                    commandExecutor.Execute(updateCheckpointCommand);
                    trackingAction.CareerGate(gateCheckpointKey);
                }
            }
        }

        private void HandleJobComplete(CareerJobModel job)
        {
            // Failure is checked first, so a failed training job is tracked as a failure with its
            // spent energy, not as completed training.
            if (job.IsFailed)
            {
                trackingAction.JobFailed(job);
                trackingAction.JobFailedSpendEnergy(job);
            }
            else if (job.Config.JobType == CareerJobType.Training)
            {
                trackingAction.TrainigCompleted( job );
            }
            else
            {
                trackingAction.JobCompleted(job);
                trackingAction.JobCollectedSpendEnergy(job);
            }
        }

        private void HandleJobActivated( CareerJobModel job )
        {
            trackingAction.JobStarted( job );
            trackingAction.JobStartedSpendMoney( job );
        }

        private void HandleJobAdded( CareerJobModel newJob, CareerJobModel oldJob )
        {
            // Only the new job is tracked; the old one is not used.
            trackingAction.JobAdded( newJob );
        }

        public void TrackLevelUp( GameResourceConfig resourceConfig, int level )
        {
            // The career name's text key is translated before it goes into the event.
            var configArgs = careerModel.GetConfig( resourceConfig );
            trackingAction.CareerLevelUp( 
                configArgs.CareerName.TextKey.Translate()
                , level
                );
        }
    }
}
