using System;

namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Job lifecycle events shared by models at several levels.
    /// </summary>
    public interface ICareerJobsNotifier
    {
        /// <summary>
        /// Coming of brand new jobs event
        /// </summary>
        event Action<CareerJobModel, CareerJobModel> OnJobAdded;

        /// <summary>
        /// New job activation event
        /// </summary>
        event Action<CareerJobModel> OnJobActived;

        /// <summary>
        /// Completion of a job event
        /// </summary>
        event Action<CareerJobModel> OnJobComplete;
    }
}
