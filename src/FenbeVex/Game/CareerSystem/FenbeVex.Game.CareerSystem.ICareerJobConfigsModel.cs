using System.Collections.Generic;

namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Finds job configs that become relevant after a completion.
    /// </summary>
    public interface ICareerJobConfigsModel
    {
        /// <summary>
        /// Goes through the complete list of configurations to find relevant jobs:
        /// Any jobs whose criteria include a job that was just completed
        /// Any jobs that aren't all already in <see cref="activeJobs"/>. Returns the jobs in <see cref="newJobs"/>
        /// Any jobs in <see cref="activeJobs"/> that meet the criteria of any <see cref="newJobs"/> they contain
        /// </summary>
        /// <param name="completeJob">Last completed job</param>
        /// <param name="newJobs">Already retrieved New jobs</param>
        /// <param name="activeJobs">Already retrieved Active jobs</param>
        /// <returns>List of relevant jobs (<see cref="newJobs"/> + New and Active jobs from the configuration list)</returns>
        IList<CareerJobConfig> GetRelevantJobConfigs(CareerJobModel completeJob, IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs);
    }
}
