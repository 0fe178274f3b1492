/*
 * Keeps a list of pending-wait notifications rebuilt from the career model's active jobs. Init
 * subscribes to job activation and completion and to each job's own updates. Each of those events
 * rebuilds the list from jobs in the Wait state, stamping each with its state start plus its wait
 * duration. Callers ask for the first future notification for regular or training jobs, and
 * Dispose undoes the subscriptions.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CareerSystem.Notifications
{
    public class CareerNotificationsesModel : IDisposable , ICareerNotificationsModel
    {
        /// <summary>
        /// Sorted latest-ready first after each rebuild, so the lookups below return the pending
        /// notification with the largest ReadyAt.
        /// </summary>
        private IList<CareerNotification> notifications = new List<CareerNotification>();

        public event Action OnUpdate;

        private ICareerModel careerModel;

        /// <summary>
        /// Returns the first non-training notification still in the future, or null; given the
        /// descending order, that is the one ready last.
        /// </summary>
        public CareerNotification GetJobNotification(int currentTimeStamp)
        {
            foreach (var careerNotification in notifications)
            {
                if (careerNotification.ReadyAt > currentTimeStamp)
                {
                    if (careerNotification.JobType != CareerJobType.Training)
                    {
                        return careerNotification;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same scan as GetJobNotification, but limited to training jobs.
        /// </summary>
        public CareerNotification GetNextTrainingNotification(int currentTimeStamp)
        {
            foreach (var careerNotification in notifications)
            {
                if (careerNotification.ReadyAt > currentTimeStamp)
                {
                    if (careerNotification.JobType == CareerJobType.Training)
                    {
                        return careerNotification;
                    }
                }
            }

            return null;
        }

        public void Init(ICareerModel careerModel)
        {
            this.careerModel = careerModel;
            List<CareerJobModel> jobs = careerModel.GetAllActiveJobs();

            foreach (var job in jobs)
            {
                AddJob(job);
            }

            careerModel.OnJobActived += AddJobAndUpdate;
            careerModel.OnJobComplete += RemoveJobAndUpdate;

            Update();
        }

        public void Dispose()
        {
            // Calling Dispose before Init, or calling it twice, does nothing.
            if (careerModel == null)
            {
                return;
            }

            careerModel.OnJobActived -= AddJobAndUpdate;
            careerModel.OnJobComplete -= RemoveJobAndUpdate;
            foreach (var job in careerModel.GetAllActiveJobs())
            {
                RemoveJob(job);
            }
            careerModel = null;
        }

        private void Update()
        {
            // The count before the rebuild decides below whether listeners are told.
            int notificationCount = notifications.Count;
            notifications.Clear();

            List<CareerJobModel> jobs = careerModel.GetAllActiveJobs();
            foreach (var job in jobs)
            {
                if (!job.InState(CareerJobState.Wait))
                {
                    continue;
                }

                // Example: a job that entered Wait at 1000 with WaitingDuration 300 yields ReadyAt
                // 1300.
                notifications.Add(new CareerNotification(job.Config.JobType, job.CurrentStateStartAt + job.Config.WaitingDuration));
            }

            if (notifications.Count > 1)
            {
                notifications.Sort((n1, n2) => {
                    // Subtracting n1 from n2 sorts in descending order, so ReadyAt 1300 comes
                    // before 900.
                    return n2.ReadyAt - n1.ReadyAt;
                });
            }

            // Only a change in how many notifications exist raises OnUpdate; a rebuild with the
            // same count but different times stays silent.
            if (notificationCount == notifications.Count)
            {
                return;
            }

            OnUpdate.Dispatch();
        }

        private void AddJobAndUpdate(CareerJobModel job)
        {
            AddJob(job);
            Update();
        }

        private void RemoveJobAndUpdate(CareerJobModel job)
        {
            RemoveJob(job);
            Update();
        }

        private void AddJob(CareerJobModel job)
        {
            job.OnUpdate += JobOnOnUpdate;
        }

        private void JobOnOnUpdate(ICareerJobModel careerJobModel)
        {
            Update();
        }

        private void RemoveJob(CareerJobModel job)
        {
            job.OnUpdate -= JobOnOnUpdate;
        }
    }
}
