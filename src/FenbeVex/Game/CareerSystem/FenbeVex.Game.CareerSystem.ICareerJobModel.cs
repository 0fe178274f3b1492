using System;

namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// One job moving through CareerJobState values in config order.
    /// </summary>
    public interface ICareerJobModel
    {
        event Action<ICareerJobModel> OnUpdate;
        CareerJobConfig Config { get; }

        /// <summary>
        /// Name of the current state as it appears in the config. Null if the job has no more states (aka is <see cref="IsComplete"/>)
        /// </summary>
        string CurrentStateName { get; }

        /// <summary>Whether the job is fresh and has not been started yet</summary>
        bool IsNew { get; }

        /// <summary>Whether the job is currently in an active and complete state - Location & Dialog states don't count</summary>
        bool IsFirstActiveState { get; }

        /// <summary>Whether the job is currently in the last active and complete state - like Wait or Reward states, Pins if no reward available</summary>
        bool IsLastActiveState { get; }

        /// <summary>Whether the job is done and has no more sub states</summary>
        bool IsComplete { get; }

        /// <summary>True if it is pass deadline</summary>
        bool IsFailed { get; }

        /// <summary>Timestamp that determines when the job moved away from the new state. 0 if job has never been beyond New</summary>
        int JobStartAt { get; }

        /// <summary>Timestamp that determines when the job arrived at this state. 0 if job has never been beyond New</summary>
        int CurrentStateStartAt { get; }

        /// <summary>
        /// Enum form of CurrentStateName.
        /// </summary>
        CareerJobState CurrentState { get; }
        
        /// <summary>
        /// Provides the data of this job
        /// </summary>
        CareerJobData GetData();

        /// <summary>
        /// Discover if a state is complete. Simply checks if it's already current, or in the future.
        /// </summary>
        /// <returns><c>true</c>, if state is complete, <c>false</c> otherwise.</returns>
        /// <param name="state">State.</param>
        bool IsStateComplete(CareerJobState state);

        /// <summary>
        /// See if a given state is equal to the current state
        /// </summary>
        /// <returns><c>true</c>, if in state, <c>false</c> otherwise.</returns>
        /// <param name="state">State.</param>
        bool InState(CareerJobState state);
        
        /// <summary>
        /// Change state to the next sequentially on the configuration
        /// </summary>
        void Promote();

        /// <summary>
        /// Completes this job and sets state to the last, complete, one
        /// </summary>
        void Complete();
    }
}
