/*
 * Maintains up to three career jobs for one career type, split into new (offered) and active
 * lists. Init restores jobs from saved JSON, sorts them by IsNew and tops the lists up with
 * randomly picked relevant configs. On a job's update event, a job reaching its first active state
 * moves to the active list, and a completed job is replaced with a fresh one. Every change sets a
 * dirty flag, and UpdateStorage then saves all jobs through a command under a key built from the
 * career and job types.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public class RegularJobsModel : IDisposable, Injectable, ICareerJobsNotifier, ICareerJobsInfo, IJobsModel
    {
        /// <summary>
        /// Active-slot limit used by HasAvailableSlots; it is separate from GetMaxJobsCount, which
        /// caps new and active jobs together.
        /// </summary>
        public const int ConcurrentActiveJobsCount = 1;

        public event Action<CareerJobModel, CareerJobModel> OnJobAdded;
        public event Action<CareerJobModel> OnJobActived;
        public event Action<CareerJobModel> OnJobComplete;

        [Inject] private ITimeProvider timeProvider;
        [Inject] protected ICommandExecutor CommandExecutor;
        [Inject] protected ICareerLocalStorageEntity CareerStorage;
        [Inject] protected IJobsLocalStorageEntity JobsStorage;

        protected readonly CareerSpecializationConfig Config;
        protected readonly List<CareerJobModel> newJobs = new List<CareerJobModel>();
        protected readonly List<CareerJobModel> activeJobs = new List<CareerJobModel>();
        private readonly Transform transform;
        protected readonly CareerType Type;
        protected readonly ICareerTutorialModel tutorialModel;
        protected readonly ICareerJobConfigsModel CareerJobConfigsModel;
        protected CareerTypeStorage CareerTypeStorage;
        /// <summary>
        /// Dirty flag set by Invalidate and cleared once UpdateStorage has written the jobs, so
        /// unchanged state is not saved again.
        /// </summary>
        private bool updated;

        public RegularJobsModel(CareerType type, CareerSpecializationConfig config, Transform transform, ICareerTutorialModel tutorialModel, ICareerJobConfigsModel careerJobConfigsModel)
        {
            Type = type;
            Config = config;
            this.transform = transform;
            this.tutorialModel = tutorialModel;
            CareerJobConfigsModel = careerJobConfigsModel;
        }

        public virtual void Dispose()
        {
            // Nulling the events drops every subscriber at once before the jobs are disposed.
            OnJobAdded = null;
            OnJobActived = null;
            OnJobComplete = null;

            if (tutorialModel != null)
            {
                tutorialModel.OnComplete -= Update;
            }

            foreach (var job in newJobs)
            {
                job.Dispose();
            }
            newJobs.Clear();

            foreach (var job in activeJobs)
            {
                job.Dispose();
            }
            activeJobs.Clear();
        }

        public virtual void Init()
        {
            // Injection runs here only if it has not happened yet, so Init works whether or not
            // the container already injected this instance.
            InjectIfNeeded();

            CareerTypeStorage = CareerStorage.GetSotage(Type);

            var jobs = new List<CareerJobModel>();

            var savedData = JobsStorage.GetJobs(GetJobStorageKey()); 

            foreach (var data in savedData)
            {
                // Empty entries, and saved jobs whose config id no longer resolves, are skipped
                // without failing the whole restore.
                if (string.IsNullOrEmpty(data))
                {
                    continue;
                }

                var model = Restore(data);
                if(model == null)
                {
                    continue;
                }

                SubscribeToJobEvents(model);
                jobs.Add(model);
            }

            foreach (var job in jobs)
            {
                if (job.IsNew)
                {
                    newJobs.Add(job);
                }
                else
                {
                    activeJobs.Add(job);
                }
            }

            // Fills empty slots and replaces any new job that is already complete; it runs again
            // whenever the tutorial completes.
            Update();

            if (tutorialModel != null)
            {
                tutorialModel.OnComplete += Update;
            }
        }

        public virtual bool HasAvailableSlots {
            get {
                // With ConcurrentActiveJobsCount at 1, a single active job means there is no free
                // slot.
                return activeJobs.Count < ConcurrentActiveJobsCount;
            }
        }

        public CareerJobModel[] GetNewJobs()
        {
            return newJobs.ToArray();
        }

        public CareerJobModel[] GetActiveJobs()
        {
            return activeJobs.ToArray();
        }

        public CareerJobModel[] GetAllJobs()
        {
            // New jobs come first, then active ones; this combined array is what gets saved.
            return GetNewJobs().Concat(GetActiveJobs()).ToArray();
        }

        public bool HasActiveJobs()
        {
            return activeJobs.Count > 0;
        }

        protected void Update()
        {
            // Iterates a copy because Replace removes items from newJobs during the loop.
            foreach (var job in newJobs.ToArray())
            {
                if (job.IsComplete)
                {
                    Replace(job);
                }
            }

            // The start index is fixed before the loop, so there is one attempt per free slot:
            // with one new job, no active job and a cap of 3, i takes the values 1 and 2, giving
            // two attempts.
            for(int i = newJobs.Count + activeJobs.Count; i < GetMaxJobsCount(); i++)
            {
                AddNewJobIfNedded(null);
            }

            UpdateStorage();
        }

        private CareerJobModel Restore(string data)
        {
            var savedData = JsonConvert.DeserializeObject<CareerJobData>(data);

            var config = ResolveConfig(savedData.ConfigId);
            if(config == null)
            {
                return null;
            }

            return new CareerJobModel(ResolveConfig(savedData.ConfigId), transform, timeProvider, savedData);
        }

        protected virtual CareerJobModel Build(CareerJobModel completeJob)
        {
            // Returns null once new plus active jobs reach the cap, so any extra attempts from
            // Update add nothing.
            if (newJobs.Count + activeJobs.Count >= GetMaxJobsCount())
            {
                return null;
            }

            var configs = CareerJobConfigsModel.GetRelevantJobConfigs(completeJob, newJobs, activeJobs);

            // A null list means no job is generated now, while an empty list is treated as a
            // config error and throws.
            if (configs == null)
            {
                return null;
            }

            if (configs.Count == 0)
            {
                throw new InvalidOperationException($"RegularJobsModel Generation error: There is no config for new job generation: Slot:{completeJob}, Complete Job:");
            }

            // Random.Range with int bounds excludes the maximum, so any index from 0 to Count-1
            // can be picked.
            return BuildCareerJobModel(configs[UnityEngine.Random.Range(0, configs.Count)]);
        }

        protected CareerJobModel BuildCareerJobModel(CareerJobConfig config)
        {
            return new CareerJobModel(config, transform, timeProvider);
        }

        private void UpdateStorage()
        {
            if (updated == false)
            {
                return;
            }

            CommandExecutor.Execute(new UpdateJobsStorageCommand(GetJobStorageKey(), GetAllJobs()));
            updated = false;
        }

        private void OnJobUpdate(ICareerJobModel value)
        {
            var job = value as CareerJobModel;

            if (job == null)
            {
                throw new ArgumentNullException();
            }

            // The first-active check runs before the completion check; if both hold, the job is
            // moved to the active list and then replaced in the same call.
            if (job.IsFirstActiveState)
            {
                newJobs.Remove(job);
                activeJobs.Add(job);
                OnJobActived.Dispatch(job);
            }

            if (job.IsComplete)
            {
                Replace(job);
            }

            // The job is marked changed and storage is written on every job update, even when
            // neither branch ran.
            Invalidate();
            UpdateStorage();
        }

        private void Replace(CareerJobModel job)
        {
            // The finished job is removed before a replacement is built, so the slot count in
            // Build sees the free place, and the finished job is passed to config selection.
            Complete(job);
            AddNewJobIfNedded(job);
        }

        protected virtual void Complete(CareerJobModel job)
        {
            job.OnUpdate -= OnJobUpdate;

            newJobs.Remove(job);
            activeJobs.Remove(job);

            // Tracking and the OnJobComplete dispatch run before the stored job data is cleared
            // and the job is disposed, so listeners still receive a live job.
            TrackJobData(job);

            OnJobComplete.Dispatch(job);

            ClearJobData(job);

            job.Dispose();
            Invalidate();
        }

        private void TrackJobData(ICareerJobModel job)
        {
            CareerTypeStorage.AddCompleteJob(job.Config);
        }

        private void ClearJobData(ICareerJobModel job)
        {
            CareerStorage.ClearJobData(job.Config);
        }

        protected virtual CareerJobConfig ResolveConfig(string configId)
        {
            foreach (var config in Config.RegularJobs)
            {
                if (config.Id == configId)
                {
                    return config;
                }
            }

            if (Config.TutorialJob.Id == configId)
            {
                return (Config.TutorialJob);
            }

            return null;
        }

        private void AddNewJobIfNedded(CareerJobModel completeJob)
        {
            var newJob = Build(completeJob);

            if (newJob == null)
            {
                return;
            }

            SubscribeToJobEvents(newJob);
            newJobs.Add(newJob);

            // completeJob is null when filling empty slots and is the finished job when replacing
            // one.
            OnJobAdded.Dispatch(newJob, completeJob);

            Invalidate();
        }

        private void SubscribeToJobEvents(CareerJobModel job)
        {
            if (job == null)
            {
                return;
            }

            job.OnUpdate += OnJobUpdate;
        }

        private void InjectIfNeeded()
        {
            // A non-null timeProvider is taken to mean injection has already happened.
            if (timeProvider != null)
            {
                return;
            }

            this.Inject();
        }

        protected virtual CareerJobType GetCareerJobType()
        {
            return CareerJobType.Regular;
        }

        private string GetJobStorageKey()
        {
            // Joins the enum names, so Photography and Regular give PhotographyRegular.
            return Type.ToString() + GetCareerJobType().ToString();
        }

        protected void Invalidate()
        {
            updated = true;
        }

        protected virtual int GetMaxJobsCount()
        {
            // Caps new and active jobs together.
            return 3;
        }
    }
}
