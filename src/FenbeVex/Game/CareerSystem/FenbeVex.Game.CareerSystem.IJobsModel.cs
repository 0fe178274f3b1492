namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Jobs of one type; available slots limit new activations.
    /// </summary>
    public interface IJobsModel : ICareerJobsNotifier, ICareerJobsInfo
    {
        /// <summary>
        /// False when every slot is taken.
        /// </summary>
        bool HasAvailableSlots { get; }

        /// <summary>
        /// Should be called as soon as the model is created.
        /// </summary>
        void Init();

        /// <summary>
        /// Provides an array of jobs that haven't been started yet
        /// </summary>
        /// <returns>New jobs</returns>
        CareerJobModel[] GetNewJobs();

        /// <summary>
        /// Provides an array of active jobs
        /// </summary>
        /// <returns>Active jobs</returns>
        CareerJobModel[] GetActiveJobs();
    }
}
