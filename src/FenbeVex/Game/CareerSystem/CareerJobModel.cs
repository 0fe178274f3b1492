/*
 * Tracks one career job through its lifecycle: New with no state machine, running with a state
 * machine built from the config's graph, and Complete. Promote advances the job, and the state
 * machine reports back through the OnStateUpdate and Fail callbacks it receives. Each recorded
 * change writes the state name and a fresh timestamp into the shared CareerJobData and raises
 * OnUpdate. A job can be rebuilt from saved CareerJobData and resume the stored state without
 * resetting its timestamps, and completion disposes the state machine after the final update is
 * raised.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.StateMachines;
using System.Collections.Generic;
using FenbeVex.Game.StateMachines;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerJobFactory : Injectable
    {
    }

    /// <summary>
    /// Persisted record of a job. UpdateJobsStorageCommand serializes it to JSON, and the second
    /// CareerJobModel constructor restores a job from it.
    /// </summary>
    public class CareerJobData
    {
        public string ConfigId;
        public string StateId;
        public int JobStartAt;
        public int StateStartAt;
    }

    public class CareerJobModel : IDisposable, ICareerJobModel
    {
        private readonly CareerJobData data;
        private readonly ITimeProvider timeProvider;
        private bool isComplete;
        public event Action<ICareerJobModel> OnUpdate = delegate { };
        private readonly Transform parent;
        /// <summary>
        /// Stays false until a constructor finishes, so state callbacks fired while a job is being
        /// restored are ignored.
        /// </summary>
        private bool isInitialized;

        public CareerJobConfig Config { get; private set; }
        public bool IsFailed { get; private set; }
        private FSMController controller;

        /// <summary>
        /// Creates a fresh job in the New state; no state machine exists until the first Promote.
        /// </summary>
        public CareerJobModel(CareerJobConfig config, Transform parent, ITimeProvider timeProvider)
        {
            Config = config;
            this.timeProvider = timeProvider;
            this.parent = parent;

            data = new CareerJobData();
            data.ConfigId = config.Id;
            data.StateId = CareerJobState.New.ToString();
            data.JobStartAt = timeProvider.Timestamp;
            data.StateStartAt = timeProvider.Timestamp;
            isInitialized = true;
        }

        /// <summary>
        /// Restores a saved job. Copying the fields from sourceData keeps the saved timestamps.
        /// Because isInitialized is set only after InitController, the OnStateUpdate fired during
        /// the restore returns early instead of restamping StateStartAt with the current time.
        /// </summary>
        public CareerJobModel(CareerJobConfig config, Transform parent, ITimeProvider timeProvider, CareerJobData sourceData)
        {
            Config = config;
            this.timeProvider = timeProvider;
            this.parent = parent;
            data = new CareerJobData();
            data.ConfigId = config.Id;
            data.StateId = sourceData.StateId;
            data.JobStartAt = sourceData.JobStartAt;
            data.StateStartAt = sourceData.StateStartAt;

            InitController(data.StateId);
            isInitialized = true;
        }

        /// <summary>
        /// Does nothing for New. For Complete it marks the job complete without building a state
        /// machine. Otherwise it instantiates the graph. A null name comes from Promote on a New
        /// job and starts the machine without forcing a state, while a saved name is triggered so
        /// the machine resumes in that state.
        /// </summary>
        private void InitController(string stateName = null)
        {
            if (stateName == CareerJobState.New.ToString())
            {
                return;
            }

            if (stateName == CareerJobState.Complete.ToString())
            {
                isComplete = true;
                return;
            }

            // The machine receives the config, both callbacks and the same CareerJobData instance
            // that this model persists.
            var data = new Dictionary<string, object>();
            data["Config"] = Config;
            data["OnStateUpdate"] = new Action(OnStateUpdate);
            data["OnFail"] = new Action(Fail);
            data["Data"] = this.data;

            var helper = new StateMachineHelper();
            var stateMachine = helper.InstantiateStateMachine(GetId(), Config.Graph, parent, data);

            controller = stateMachine.GetComponent<FSMController>();

            if (!string.IsNullOrEmpty(stateName))
            {
                controller.TriggerState(stateName);
            }

            controller.UpdateBehaviour();
            // On the first Promote this stamps and announces the starting state; during a restore
            // the isInitialized guard skips it.
            OnStateUpdate();
        }

        /// <summary>
        /// Clears the OnUpdate subscribers and destroys the state machine object. The controller
        /// field keeps its reference, so IsNew stays false afterwards.
        /// </summary>
        public void Dispose()
        {
            OnUpdate = delegate { };
            if (controller != null)
            {
                var helper = new StateMachineHelper();
                helper.DestroyStateMachine(controller.gameObject);
            }
        }

        public CareerJobData GetData()
        {
            return data;
        }

        public void Promote()
        {
            if (IsNew)
            {
                InitController();
                return;
            }

            if (IsComplete)
            {
                return;
            }

            // This is read before Finish, because finishing moves the machine on. If the state had
            // no transitions it was the last one, so the job completes.
            var isLastActiveState = IsLastActiveState;
            controller.GetCurrentState().Finish();
            controller.UpdateBehaviour();

            if (isLastActiveState)
            {
                Complete();
            }
        }

        public bool IsStateComplete(CareerJobState state)
        {
            // Compares enum positions, so the result depends on the declaration order of
            // CareerJobState matching the flow. A state name that is not a member makes Enum.Parse
            // throw.
            object curState = Enum.Parse(typeof(CareerJobState), CurrentStateName);
            object reqState = Enum.Parse(typeof(CareerJobState), state.ToString());

            return (int)curState > (int)reqState;
        }

        public bool InState(CareerJobState state)
        {
            return CurrentStateName == state.ToString();
        }

        public string CurrentStateName
        {
            get
            {
                if (IsNew)
                {
                    return CareerJobState.New.ToString();
                }

                return IsComplete
                    ? CareerJobState.Complete.ToString()
                    : controller.currentRootStateName;
            }
        }

        public CareerJobState CurrentState {
            get {
                if (IsNew)
                {
                    return CareerJobState.New;
                }

                return IsComplete
                    ? CareerJobState.Complete
                    : (CareerJobState)Enum.Parse(typeof(CareerJobState), controller.currentRootStateName);
            }
        }

        public bool IsInFindLocationState
        {
            get
            {
                return CurrentState == CareerJobState.Pins || CurrentState == CareerJobState.Location;
            }
        }

        public bool IsNew
        {
            // True only before the first Promote, or after restoring a job saved in the New state.
            get { return controller == null && !isComplete; }
        }

        public bool IsFirstActiveState
        {
            get
            {
                if (IsNew || IsComplete)
                {
                    return false;
                }

                return controller.GetRootState().name == controller.GetCurrentState().name;
            }
        }

        public bool IsLastActiveState
        {
            get
            {
                if (IsNew || IsComplete)
                {
                    return false;
                }

                return controller.GetCurrentState().GetTransitions().Length == 0;
            }
        }

        public bool IsComplete
        {
            get { return isComplete; }
        }

        public int JobStartAt
        {
            get { return data.JobStartAt; }
        }

        public int CurrentStateStartAt
        {
            get { return data.StateStartAt; }
        }

        /// <summary>
        /// The state machine calls this through its OnFail entry; the failure is marked before the
        /// job completes.
        /// </summary>
        public void Fail()
        {
            IsFailed = true;
            Complete();
        }

        /// <summary>
        /// Repeated calls return early. The final OnStateUpdate, which stores Complete as the
        /// StateId, has to run before Dispose clears the OnUpdate subscribers.
        /// </summary>
        public void Complete()
        {
            if (isComplete)
            {
                return;
            }

            isComplete = true;
            OnStateUpdate();
            Dispose();
        }

        /// <summary>
        /// Ignored during construction and while the job is New. Otherwise it restamps StateStartAt
        /// with the current time, stores the current state name and raises OnUpdate.
        /// </summary>
        private void OnStateUpdate()
        {
            if (!isInitialized)
            {
                return;
            }

            if (IsNew)
            {
                return;
            }

            data.StateStartAt = timeProvider.Timestamp;
            data.StateId = CurrentStateName;
            OnUpdate(this);
        }

        private string GetId()
        {
            return "Job__" + Config.Id;
        }
    }
}
