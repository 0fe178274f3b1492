/*
 * Offers training job configs of the current tier that aren't already among the new or active
 * jobs. It removes the just-completed job's config when another candidate remains. Unlike the
 * regular model, it keeps no cache and reads the tier on every call. It also has no tutorial step
 * and no unplayed-first step.
 */
using System.Collections.Generic;
using FenbeVex.Game.CareerSystem.Gates;

namespace FenbeVex.Game.CareerSystem {
    public class CareerTrainingConfigsModel : ICareerJobConfigsModel {
        private readonly CareerSpecializationConfig careerTypeConfig;
        private readonly ICareerTiersModel tiersModel;

        public CareerTrainingConfigsModel(CareerSpecializationConfig careerTypeConfig,
                                           ICareerTiersModel tiersModel) {
            this.careerTypeConfig = careerTypeConfig;
            this.tiersModel = tiersModel;
        }

        public IList<CareerJobConfig> GetRelevantJobConfigs(CareerJobModel completeJob, IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs) {
            IList<CareerJobConfig> list = new List<CareerJobConfig>();
            FindJobConfigs(newJobs, activeJobs, ref list);

            if(list.Count > 1 && completeJob != null) {
                list.Remove(completeJob.Config);
            }

            return list;
        }

        private void FindJobConfigs(IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs, ref IList<CareerJobConfig> list) {
            // The tier is read fresh on each call, so a tier change applies at once.
            int tier = tiersModel.GetTier();

            foreach(var config in careerTypeConfig.TrainingJobs) {
                if(config.JobTier != tier || CareerRagularConfigsModel.ConfigInJobs(config.Id, newJobs) || CareerRagularConfigsModel.ConfigInJobs(config.Id, activeJobs)) {
                    continue;
                }

                list.Add(config);
            }
        }
    }
}
