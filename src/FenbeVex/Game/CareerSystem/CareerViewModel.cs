/*
 * Serves a single career's UI by relaying the career model's job events and exposing follower
 * level, points, progress-bar figures, and config sprites and texts. It also keeps a cache of
 * CareerJobViewModel wrappers for each job type. Init must run to subscribe to careerModel, and
 * Dispose removes those handlers. The job cache is refreshed lazily on every GetActiveJobs or
 * GetCurrentJobs call by wrapping any new or active job not yet cached. A wrapper leaves the cache
 * only when it raises OnDone, and wrapper promotions into reward state surface through
 * OnJobReadyToCollect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    using FenbeVex.Utilities;

    public class CareerViewModel: IDisposable, Injectable, IModel, ICareerJobsNotifier
    {
        [Inject] private ILocalizationManager localization;

        [Inject] private ICareerModel careerModel;
        [Inject] private UserDataModel userModel;
        [Inject] private IGameResourceModel resModel;
        [Inject] private GameConfig gameConfig;
        [Inject] private PlayerImageModel playerImageModel;
        [Inject] private LocationConfigCollection locationConfigs;
        [Inject] private IEventManager eventManager;
        [Inject] private IQuestUtilities questUtilities;
        [Inject] private ICheckpointModel checkpointModel;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private CareerTrackingHelper tracking;

        
        /// <summary>
        /// These three events only forward careerModel's events of the same name, and they fire
        /// only between Init and Dispose.
        /// </summary>
        public event Action<CareerJobModel, CareerJobModel> OnJobAdded;
        public event Action<CareerJobModel> OnJobActived;
        public event Action<CareerJobModel> OnJobComplete;
        
        /// <summary>
        /// Raised by OnJobPromoteHandler when a cached wrapper is promoted into reward state.
        /// </summary>
        public event Action<CareerJobViewModel> OnJobReadyToCollect;
        
        private CareerType careerType;
        
        /// <summary>
        /// Holds exactly the Regular, Training and Freelance lists created in the constructor; any
        /// other job type makes GetCurrentJobsByType throw.
        /// </summary>
        private Dictionary<CareerJobType, List<CareerJobViewModel>> currentJobsByType;


        public CareerViewModel(CareerType careerType)
        {
            this.careerType = careerType;
            this.currentJobsByType = new Dictionary<CareerJobType, List<CareerJobViewModel>>();
            this.currentJobsByType.Add(CareerJobType.Regular, new List<CareerJobViewModel>());
            this.currentJobsByType.Add(CareerJobType.Training, new List<CareerJobViewModel>());
            this.currentJobsByType.Add(CareerJobType.Freelance, new List<CareerJobViewModel>());
        }
        
        /// <summary>
        /// Pairs with Dispose, which removes the same three handlers.
        /// </summary>
        public void Init()
        {
            this.careerModel.OnJobAdded += CareerModelOnOnJobAdded;
            this.careerModel.OnJobActived += CareerModelOnOnJobActived;
            this.careerModel.OnJobComplete += CareerModelOnOnJobComplete;
        }

        private void CareerModelOnOnJobAdded(CareerJobModel prevJob, CareerJobModel nextJob)
        {
            this.OnJobAdded.Dispatch(prevJob, nextJob);
        }

        private void CareerModelOnOnJobActived(CareerJobModel job)
        {
            this.OnJobActived.Dispatch(job);
        }

        private void CareerModelOnOnJobComplete(CareerJobModel job)
        {
            this.OnJobComplete.Dispatch(job);
        }

        public void Dispose()
        {
            this.careerModel.OnJobAdded -= CareerModelOnOnJobAdded;
            this.careerModel.OnJobActived -= CareerModelOnOnJobActived;
            this.careerModel.OnJobComplete -= CareerModelOnOnJobComplete;
        }

        public void DispatchFreelanceViewEvent(bool open)
        {
            this.eventManager.Dispatch(new FreelanceViewEvent() {Open = open, Type = this.careerType});
        }

        /// <summary>
        /// The seen flag is a checkpoint keyed by career type and read as reached at value 1;
        /// setting it executes an UpdateCheckpointCommand with 1 for true and 0 for false.
        /// </summary>
        public bool HasNewTrainingsAvailableSeen
        { 
            get { return this.checkpointModel.IsReached($"CareerNewTrainingsAvailableSeen_{this.careerType}", 1); }
            set { this.commandExecutor.Execute(new UpdateCheckpointCommand($"CareerNewTrainingsAvailableSeen_{this.careerType}", value ? 1 : 0)); }
        }

        public bool HasNewTrainingsAvailable
        {
            get 
            {
                // Reading this refreshes the Training cache, and the result is true only when some
                // cached training is still new and the seen checkpoint is not reached.
                var jobs = this.GetCurrentJobs(CareerJobType.Training);
                var hasNew = jobs.Find(x => x.IsNew) != null;
                return hasNew && !this.HasNewTrainingsAvailableSeen;
            }
        }
        
        public string GetUserName
        {
            // A null or empty player name falls back to the fixed placeholder.
            get { return string.IsNullOrEmpty(this.userModel.PlayerName) ? "Mrs. Unknown" : this.userModel.PlayerName; }
        }
        
        public string FollowerPoints
        {
            get
            {
                return GetFollowerPoints().ToString();
            }
        }
        
        public int GetFollowerPointsForNextLevel
        {
            get
            {
                // The helper is given the current value of the career's level resource read from
                // resModel, not the level returned by GetFollowerLevel.
                var careerConfig = this.careerModel.GetConfig(this.careerType);
                var curValue = this.resModel.GetCurrentValue(careerConfig.LevelResourceConfig.id);
                
                return GameConfigHelper.GetFollowerPointsByLevel(gameConfig, curValue);
            }
        }
        
        public string FollowerLevelName
        {
            // Localized level names are numbered from 1, so the zero-based follower level is
            // shifted: at level 0 this reads key career.<type>.followerlevel.1, and the next-level
            // name reads followerlevel.2.
            get { return GetLevelName(GetFollowerLevel() + 1); }
        }

        public string FollowerNextLevelName
        {
            get { return GetLevelName(GetFollowerLevel() + 2); }
        }

        public string GetFollowerLevelName(int milestone)
        {
            return GetLevelName(milestone + 1);
        }

        private string GetLevelName(int level)
        {
            var key = string.Format("career.{0}.followerlevel.{1}", this.careerType.ToString(), level);
            return this.localization.Get(key);
        }


        public int MaxPointsForBar
        {
            get
            {
                // The bar spans a window of up to five milestones starting two levels below the
                // current one. Example with Milestones 10, 20, 40, 80, 160, 320 at level 3: start
                // is 1 and end is min(5, 5) = 5, so the maximum is 320. MinPointsForBar is then
                // Milestones[0] = 10, giving a length of 310. Once max level is reached, the
                // maximum becomes the player's current points.
                var curLevel = GetFollowerLevel();

                var start = Mathf.Max(0, curLevel - 2);

                var end = Mathf.Min(Milestones.Length - 1, start + 4);
                var res = Milestones[end];

				return this.HasRechedMaxLevel() ? this.GetFollowerPoints() : res;
            }
        }
        
        
        
        public int MinPointsForBar
        {
            get
            {
                var curLevel = GetFollowerLevel();

                var start = Mathf.Max(0, curLevel - 2);
                // A window starting at the first milestone begins at 0 points, which holds for
                // levels 0 to 2, where start is 0.
                var res = start == 0 ? 0 : Milestones[start - 1];
                return res;
            }
        }

        public int PointsBarLength
        {
            get { return MaxPointsForBar - MinPointsForBar; }
        }

        public StandardPopUp TutorialPopup
        {
            get { return this.gameConfig.careerConfig.TutorialPopup; }
        }

        public Sprite TutorialSprite1
        {
            get { return this.gameConfig.careerConfig.TutorialPopupSprite1; }
        }
        
        public Sprite TutorialSprite2
        {
            get { return this.gameConfig.careerConfig.TutorialPopupSprite2; }
        }
        
        public int[] Milestones
        {
            get { return this.gameConfig.followerLevelSteps; }
        }

        public string CareerName
        {
            get { return this.careerModel.GetConfig(this.careerType).CareerName.TextKey; }
        }
        
        public Sprite CareerIcon
        {
            get { return this.careerModel.GetConfig(this.careerType).CareerIconSprite; }
        }
        
        public Sprite FollowerPointsIcon
        {
            get
            {
                var config = this.careerModel.GetConfig(this.careerType);
                return config.FollowersResourceConfig.sprite;
            }
        }
        
        public Sprite JobTabIcon
        {
            get { return this.careerModel.GetConfig(this.careerType).JobTabIconSprite; }
        }
        
        public Sprite TrainingTabIcon
        {
            get { return this.careerModel.GetConfig(this.careerType).TrainingTabIconSprite; }
        }

        public string FollowerResourceName
        {
            get { return this.localization.Get("career.followerresourcename"); }
        }


        public int GetCurrentFolowerBonus
        {
            get { return this.careerModel.GetFollowersBonus(this.careerType); }
        }
        
        public int GetCurrentCashBonus
        {
            get { return this.careerModel.GetCashBonus(this.careerType); }
        }


        public int FollowerPointsForCurrentLevel
        {
            get
            {
                // The helper receives the level minus one, so level 0 passes -1.
                var lvl = GetFollowerLevel() - 1;
                return GameConfigHelper.GetFollowerPointsByLevel(gameConfig, lvl);
            }
        }



        public int GetFollowerLevel()
        {
            return this.careerModel.GetFollowerLevel(this.careerType);
        }
        
        public int GetFollowerLevelNotZero()
        {
            // The same follower level, shifted to start at 1.
            return this.careerModel.GetFollowerLevel(this.careerType) + 1;
        }

        public int GetFollowerPoints()
        {
            return this.careerModel.GetFollowerPoints(this.careerType);
        }

        public int GetMaxFollowerPoints()
        {
            return this.gameConfig.followerLevelSteps.Last();
        }

        public bool HasRechedMaxLevel()
        {
            // Max level means points have reached the last follower step; Last throws
            // InvalidOperationException if followerLevelSteps is empty, as it also does in
            // GetMaxFollowerPoints.
            return this.gameConfig.followerLevelSteps.Last() <= this.GetFollowerPoints();
        }

        public bool IsPointsResource(GameResourceConfig config)
        {
            var careerConfig = this.careerModel.GetConfig(this.careerType);
            return careerConfig.FollowersResourceConfig == config;
        }

        public CareerSpecializationConfig CareerConfig
        {
            get { return this.careerModel.GetConfig(this.careerType); }
        }


        public bool HasJobsOrTrainingsReadyToCollect
        {
            get
            {
                // GetActiveJobs returns a fresh list, so appending the other types' jobs leaves
                // the cache untouched; each call also refreshes that type's cache.
                var jobs = this.GetActiveJobs(CareerJobType.Freelance);
                jobs.AddRange(GetActiveJobs(CareerJobType.Regular));
                jobs.AddRange(GetActiveJobs(CareerJobType.Training));

                // Gear-state jobs count as ready alongside reward-state ones.
                var found = jobs.FindAll(job => job.IsRewardState || job.IsGearState);
                return found.Count > 0;
            }
        }

        private List<CareerJobViewModel> GetCurrentJobsByType(CareerJobType jobType)
        {
            List<CareerJobViewModel> res;
            if (this.currentJobsByType.TryGetValue(jobType, out res))
            {
                return res;
            }
            
            throw new Exception("could not find current jobs for type: " + jobType);
        }
        
        
        public List<CareerJobViewModel> GetActiveJobs(CareerJobType jobType)
        {
            this.UpdateCurrentJobs(jobType);
            // Refreshes the cache, then returns a new list without jobs still in the new state.
            return  this.GetCurrentJobsByType(jobType).FindAll(job => !job.IsNew).ToList();
        }

        
        public List<CareerJobViewModel> GetCurrentJobs(CareerJobType jobType)
        {
            this.UpdateCurrentJobs(jobType);
            // Returns a copy of the refreshed cache with new jobs included, so changing the list
            // does not change the cache.
            return  this.GetCurrentJobsByType(jobType).ToList();
        }


        public bool IsGateReached()
        {
            // Every call reports the result to the tracking helper, so reading the gate state has
            // a side effect.
            var res = this.careerModel.IsGateReached(this.careerType);
            this.tracking.TrackingGateReached(res, this.careerType);
            return res;
        }

        public int GetEpisodeIdToUnblockGate()
        {
            return this.careerModel.GetEpisodeIndexToUnblockGate(this.careerType);
        }
        

        public bool Ready
        {
            get { return this.careerModel.Ready; }
        }

        public Sprite GetCurrentMilestoneSprite()
        {
            var curLevel = this.careerModel.GetFollowerLevel(this.careerType);
            
            // Returns null when the level is at or past the end of MilestoneSprites, for example
            // level 5 with five sprites.
            if (curLevel >= this.CareerConfig.MilestoneSprites.Length)
            {
                return null;
            }
            
            return this.CareerConfig.MilestoneSprites[curLevel];
        }
        
        public Sprite GetMilestoneSprite(int level)
        {
            if (level >= this.CareerConfig.MilestoneSprites.Length)
            {
                return null;
            }
            
            return this.CareerConfig.MilestoneSprites[level];
        }

        public bool HasActiveJobs()
        {
            return this.careerModel.HasActiveJobs();
        }

        public bool HasActiveTraining()
        {
            return this.careerModel.HasActiveTraining();
        }

        private void UpdateCurrentJobs(CareerJobType jobType)
        {
            var actualJobs = GetCurrentJobsByType(jobType);

            // Merges careerModel's new and active jobs for this career and type, and wraps each
            // job whose Config.Id is not yet cached. Cached entries are never removed here, only
            // in OnJobDoneHandler. Example: the cache holds ids 1 and 2 and the model reports 2
            // and 3, so only a wrapper for 3 is created and appended.
            var actualAndinactiveJobs = this.careerModel.GetNewJobs(this.careerType, jobType).ToList();
            actualAndinactiveJobs.AddRange(this.careerModel.GetActiveJobs(this.careerType, jobType).ToList());

            foreach (var job in actualAndinactiveJobs)
            {
                if (actualJobs.Find(x => x.Config.Id == job.Config.Id) == null)
                {
                    var jobModel = new CareerJobViewModel(job);
                    // Each wrapper is injected and subscribed exactly once, when it is first
                    // cached.
                    jobModel.Inject();
                    jobModel.OnDone += OnJobDoneHandler;
                    jobModel.OnPromote += OnJobPromoteHandler;
                    
                    actualJobs.Add(jobModel);
                }
            }
        }

        private void OnJobPromoteHandler(CareerJobViewModel job)
        {
            // Promotions into any other state raise nothing.
            if (job.IsRewardState)
            {
                this.OnJobReadyToCollect.Dispatch(job);
            }
        }
        
        private void OnJobDoneHandler(CareerJobViewModel job)
        {
            // Both handlers are removed before the wrapper is dropped, so it no longer reaches
            // this view model. It is removed from the list for its own Config.JobType, which must
            // be one of the three cached types.
            job.OnDone -= OnJobDoneHandler;
            job.OnPromote -= OnJobPromoteHandler;
            this.GetCurrentJobsByType(job.Config.JobType).Remove(job);
        }
    }
}
