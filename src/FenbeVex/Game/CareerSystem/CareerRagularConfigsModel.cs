/*
 * Chooses which regular job configs a career specialization may offer next. Until the tutorial is
 * complete, it offers only the tutorial job, and only when no job is new or active. After that, it
 * prefers current-tier configs that were never completed. It falls back to any current-tier config
 * that isn't already new or active. It drops the just-completed job's config when another
 * candidate remains. The tier and a count of configs up to that tier are cached by UpdateTier and
 * recomputed only when the tier changes.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Game.CareerSystem.Gates;

namespace FenbeVex.Game.CareerSystem {
    public class CareerRagularConfigsModel : ICareerJobConfigsModel {
        private readonly CareerSpecializationConfig careerTypeConfig;
        private readonly CareerTypeStorage storage;
        private readonly ICareerTutorialModel tutorialModel;
        private readonly ICareerTiersModel tiersModel;

        private readonly Func<int> getFollowers;

        /// <summary>
        /// Cached by UpdateTier. tierJobCountReady marks that these hold computed values, since a
        /// default tier of 0 alone cannot show that.
        /// </summary>
        private int tier;
        private int tierJobCount;
        private bool tierJobCountReady;

        public CareerRagularConfigsModel(CareerSpecializationConfig careerTypeConfig,
                                        CareerTypeStorage storage,
                                        ICareerTutorialModel tutorialModel,
                                        ICareerTiersModel tiersModel) {
            this.careerTypeConfig = careerTypeConfig;
            this.storage = storage;
            this.tutorialModel = tutorialModel;
            this.tiersModel = tiersModel;
        }

        public IList<CareerJobConfig> GetRelevantJobConfigs(CareerJobModel completeJob, IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs) {
            if(!tutorialModel.Complete) {
                if(newJobs.Count > 0 || activeJobs.Count > 0) {
                    // Returning null rather than a list means no new job is offered while a
                    // tutorial-era job is still new or active.
                    return null;
                }

                if(careerTypeConfig.TutorialJob == null) {
                    throw new ArgumentNullException("Missed tutorial config for " + careerTypeConfig.CareerName);
                }

                var list = new List<CareerJobConfig>();
                list.Add(careerTypeConfig.TutorialJob);
                return list;
            }

            UpdateTier();
            IList<CareerJobConfig> jobConfigs = new List<CareerJobConfig>();

            // Unplayed configs are searched only while fewer jobs are complete than there are
            // configs at or below the tier. For example, config tiers 1, 1, 2, 3 at tier 2 give a
            // count of 3, so with 2 completed the search runs.
            if(storage.CompleteJobs.Count < tierJobCount) {
                FindUnplayedJobConfigs(newJobs, activeJobs, ref jobConfigs);
            }

            // If every current-tier config was already completed, the fallback offers repeats of
            // that tier instead.
            if(jobConfigs.Count < 1) {
                FindJobConfigs(newJobs, activeJobs, ref jobConfigs);
            }

            // The completed job's config is removed only when it isn't the only candidate, so this
            // step never empties the list.
            if(jobConfigs.Count > 1 && completeJob != null) {
                jobConfigs.Remove(completeJob.Config);
            }

            return jobConfigs;
        }

        private void FindJobConfigs(IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs, ref IList<CareerJobConfig> list) {
            foreach(var config in careerTypeConfig.RegularJobs) {
                if(config.JobTier != tier || ConfigInJobs(config.Id, newJobs) || ConfigInJobs(config.Id, activeJobs)) {
                    continue;
                }

                list.Add(config);
            }
        }

        private void FindUnplayedJobConfigs(IList<CareerJobModel> newJobs, IList<CareerJobModel> activeJobs, ref IList<CareerJobConfig> list) {
            var completeJobs = storage.CompleteJobs;
            foreach(var config in careerTypeConfig.RegularJobs) {
                if(config.JobTier != tier || completeJobs.Contains(config.Id) || ConfigInJobs(config.Id, newJobs) || ConfigInJobs(config.Id, activeJobs)) {
                    continue;
                }

                list.Add(config);
            }
        }

        /// <summary>
        /// Matches config Ids one by one; a null list counts as containing nothing. The method is
        /// public and static, so the training model reuses it.
        /// </summary>
        public static bool ConfigInJobs(string configId, IList<CareerJobModel> jobs) {
            if(jobs == null) {
                return false;
            }

            foreach(var job in jobs) {
                if(job.Config.Id == configId) {
                    return true;
                }
            }

            return false;
        }

        private void UpdateTier() {
            int newTier = tiersModel.GetTier();

            if(tierJobCountReady && tier == newTier) {
                return;
            }

            tierJobCountReady = true;
            tier = newTier;
            tierJobCount = 0;

            foreach(var config in careerTypeConfig.RegularJobs) {
                // Counts every regular config whose tier is at or below the current one, not only
                // configs of the current tier.
                if(tier < (int)config.JobTier) {
                    continue;
                }

                tierJobCount++;
            }
        }
    }
}
