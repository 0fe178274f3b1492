/*
 * Runs a specialization's freelance jobs on top of RegularJobsModel, with at most one job at a
 * time. Init stamps a last completion time if none is stored, then subscribes to freelance view
 * events and the per-second tick; Dispose removes both. A new job is built only while the matching
 * freelance view is open, no job is new or active, and the cooldown since the last completion has
 * passed. Opening the view triggers Update. Each second, new jobs past their expire duration are
 * failed.
 */
using FenbeVex.IoC;
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.Utilities;
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.CareerSystem {
    public class FreelanceJobsModel : RegularJobsModel {

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private IEventManager eventManager;

        private readonly int cooldownTime;

        private bool isFreelanceViewOpen = false;

        public FreelanceJobsModel(int cooldownTime,
                                  CareerType type,
                                  CareerSpecializationConfig config,
                                  Transform transform,
                                  ICareerTutorialModel tutorialModel,
                                  ICareerJobConfigsModel careerJobConfigsModel
        ) : base(type, config, transform, tutorialModel, careerJobConfigsModel) {
            this.cooldownTime = cooldownTime;
        }

        public override void Init() {
            base.Init();
            // A stored time of zero means none was recorded. Stamping now makes the first job wait
            // a full cooldown after the first Init.
            if(CareerTypeStorage.LastFreelanceJobCompletedAt == 0) {
                CareerTypeStorage.SetLastFreelanceJobCompletedTme(timeProvider.Timestamp);
            }
            eventManager.AddListener<FreelanceViewEvent>(OnFreelanceViewChanged);
            timeProvider.OnSecondUpdate += OnSecondUpdateHandler;
        }

        protected override CareerJobModel Build(CareerJobModel completeJob) {
            if(!isFreelanceViewOpen) {
                return null;
            }

            if(newJobs.Count > 0 || activeJobs.Count > 0) {
                return null;
            }

            // For example, with last completion 1000, cooldown 600 and now 1500, the sum 1600 is
            // later than now. Nothing is built until the timestamp reaches 1600.
            if(CareerTypeStorage.LastFreelanceJobCompletedAt + cooldownTime > timeProvider.Timestamp) {
                return null;
            }

            var configs = CareerJobConfigsModel.GetRelevantJobConfigs(completeJob, newJobs, activeJobs);

            if(completeJob != null) {
                configs.Remove(completeJob.Config);
            }

            if(configs.Count == 0) {
                return null;
            }

            // Unity's integer Random.Range excludes its upper bound, so this picks any index from
            // 0 to Count - 1.
            var config = configs[Random.Range(0, configs.Count)];
            return BuildCareerJobModel(config);

        }

        /// <summary>
        /// Searches the freelance list first, then accepts the tutorial job's Id; an unknown Id
        /// gives null.
        /// </summary>
        protected override CareerJobConfig ResolveConfig(string configId) {
            foreach(var config in Config.FreelanceJobs) {
                if(config.Id == configId) {
                    return config;
                }
            }

            if(Config.TutorialJob.Id == configId) {
                return Config.TutorialJob;
            }

            return null;
        }

        protected override void Complete(CareerJobModel job) {
            base.Complete(job);
            // The cooldown restarts from this completion, and Invalidate runs after the new time
            // is saved.
            CareerTypeStorage.SetLastFreelanceJobCompletedTme(timeProvider.Timestamp);
            Invalidate();
        }

        public override void Dispose() {
            base.Dispose();
            timeProvider.OnSecondUpdate -= OnSecondUpdateHandler;
            eventManager.RemoveListener<FreelanceViewEvent>(OnFreelanceViewChanged);
        }

        private void OnSecondUpdateHandler(float diff) {
            if(newJobs == null || newJobs.Count == 0) {
                return;
            }

            // Iterates over a copy, so any change that Fail makes to newJobs cannot disturb the
            // loop.
            var allNewJobs = newJobs.ToList();

            for(int i = 0; i < allNewJobs.Count; i++) {
                CareerJobModel newJob = allNewJobs[i];
                // An expire duration of zero or less means the job never expires.
                if(newJob.IsNew && newJob.Config.ExpireDuration > 0) {
                    bool isExpired = newJob.CurrentStateStartAt + newJob.Config.ExpireDuration <= timeProvider.Timestamp;
                    if(isExpired) {
                        newJob.Fail();
                    }
                }
            }
        }

        private void OnFreelanceViewChanged(FreelanceViewEvent freelanceViewEvent) {
            if(freelanceViewEvent.Type != Type) {
                return;
            }

            // Events for other career types were filtered out above. Closing the view only stops
            // future builds, while opening it runs Update so a job can be built at once.
            isFreelanceViewOpen = freelanceViewEvent.Open;

            if(isFreelanceViewOpen) {
                Update();
            }
        }

        protected override CareerJobType GetCareerJobType() {
            return CareerJobType.Freelance;
        }

        protected override int GetMaxJobsCount() {
            return 1;
        }
    }
}
