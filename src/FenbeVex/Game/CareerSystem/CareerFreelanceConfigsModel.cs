/*
 * Builds the list of freelance job configs that may be offered next. These are the configs of the
 * player's current tier that are not already among the new or active jobs, minus the config of the
 * job just finished when another candidate exists. The tier is read from the tiers model at call
 * time, so the choice follows the current follower count.
 */
using FenbeVex.Game.CareerSystem.Gates;
using System.Collections.Generic;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerFreelanceConfigsModel : ICareerJobConfigsModel
    {
        private readonly CareerSpecializationConfig careerTypeConfig;
        private readonly ICareerTiersModel tiersModel;

        public CareerFreelanceConfigsModel(CareerSpecializationConfig careerTypeConfig, ICareerTiersModel tiersModel)
        {
            this.careerTypeConfig = careerTypeConfig;
            this.tiersModel = tiersModel;
        }

        public IList<CareerJobConfig> GetRelevantJobConfigs(CareerJobModel completeJob, IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs)
        {
            IList<CareerJobConfig> jobsList = new List<CareerJobConfig>();
            FindJobConfigs(newJobs, activeJobs, ref jobsList);

            // We Remove previous job (on fail or success) from possible options (if we have other options) 
            if (jobsList.Count > 1 && completeJob != null)
            {
                // At least one candidate is always left: [A, B] with A just finished gives [B],
                // while [A] stays [A]. If the finished config isn't a candidate, Remove changes
                // nothing.
                jobsList.Remove(completeJob.Config);
            }

            return jobsList;
        }

        private void FindJobConfigs(IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs,
            ref IList<CareerJobConfig> list)
        {
            var tier = tiersModel.GetTier();

            // Configs are visited in array order, and they are matched against existing jobs by
            // config Id.
            foreach (var freelanceJob in careerTypeConfig.FreelanceJobs)
            {
                if (
                    freelanceJob.JobTier != tier
                    || CareerRagularConfigsModel.ConfigInJobs(freelanceJob.Id, newJobs)
                    || CareerRagularConfigsModel.ConfigInJobs(freelanceJob.Id, activeJobs)
                )
                {
                    continue;
                }

                list.Add(freelanceJob);
            }
        }
    }
}
