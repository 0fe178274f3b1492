namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Quick check for ongoing jobs.
    /// </summary>
    public interface ICareerJobsInfo
    {
        /// <summary>
        /// Whether there's active jobs or not
        /// </summary>
        bool HasActiveJobs();
    }
}
