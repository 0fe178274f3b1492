/*
 * Variant of the regular jobs model that offers training jobs tied to career level. It listens for
 * this career's level-ups, records the level reached and reruns the slot fill. Each Build call
 * raises the stored level by one while it lags behind, then offers the training job that unlocks
 * at that level, unless that job was just finished or was completed before. Restored and saved
 * jobs use training configs and a Training storage key.
 */
using System;
using FenbeVex.IoC;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public class TrainingJobsModel : RegularJobsModel
    {
        [Inject] private IFollowerLevelupHandler followerLevelupHandler;

        /// <summary>
        /// Level reached by this career's latest level-up; it stays 0 until one arrives, so with a
        /// non-negative stored level Build yields nothing before then.
        /// </summary>
        private int currentUserLevel;

        public TrainingJobsModel(CareerType type, CareerSpecializationConfig config, Transform transform, ICareerTutorialModel tutorialModel, ICareerJobConfigsModel careerJobConfigsModel) : base(type, config, transform, tutorialModel, careerJobConfigsModel)
        {
        }

        public override void Init()
        {
            base.Init();
            followerLevelupHandler.OnCareerLevelUp += OnCareerLevelUp;
        }

        private void OnCareerLevelUp(LevelUpData data)
        {
            if (data.career != Config)
            {
                return;
            }

            // Example: userLevel 4 with leveledUpAmount 2 gives 5.
            currentUserLevel = data.userLevel + data.leveledUpAmount - 1;

            Update();
        }

        private bool IsReachedLevelCondition()
        {
            return currentUserLevel > CareerTypeStorage.Level;
        }

        protected override CareerJobModel Build(CareerJobModel completeJob)
        {
            if (IsReachedLevelCondition() == false)
            {
                return null;
            }

            // The stored level rises and is marked for saving even when no job is returned below,
            // so each call uses up one level: a stored level of 3 with currentUserLevel 5 moves to
            // 4 and looks up the job that unlocks at 4.
            CareerTypeStorage.IncrementLevel();

            Invalidate();

            CareerJobConfig config = GetTrainingJobConfigForLevel(CareerTypeStorage.Level);

            if(config == null)
            {
                return null;
            }

            // Refuses to offer again the job that was just finished, or any job already completed.
            if(completeJob != null && config.Id == completeJob.Config.Id)
            {
                return null;
            }

            if(CareerTypeStorage.CompleteJobs.Contains(config.Id))
            {
                return null;
            }

            return BuildCareerJobModel(config);
        }

        protected override CareerJobConfig ResolveConfig(string configId)
        {
            foreach (var config in Config.TrainingJobs)
            {
                if (config.Id == configId)
                {
                    return config;
                }
            }

            if (Config.TutorialJob.Id == configId)
            {
                return Config.TutorialJob;
            }

            return null;
        }

        public override void Dispose()
        {
            followerLevelupHandler.OnCareerLevelUp -= OnCareerLevelUp;
            base.Dispose();
        }

        protected override CareerJobType GetCareerJobType()
        {
            return CareerJobType.Training;
        }

        private CareerJobConfig GetTrainingJobConfigForLevel(int level)
        {
            foreach (var jobConfig in Config.TrainingJobs)
            {
                if (jobConfig == null)
                {
                    continue;
                }
                if (jobConfig.UnlockLevel == level)
                {
                    return jobConfig;
                }
            }

            return null;
        }
    }
}
