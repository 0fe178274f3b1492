/*
 * The career tab for training jobs. Each job event rebuilds the list of current training jobs,
 * sorted with SortJobs, and then sets per-view states. UpdateJobStates passes the base class a
 * predicate: every view passes when no training is running. No view passes when a training is
 * running but no active job is listed. Otherwise only the first active job's view passes.
 */
namespace Hollywood.Views.CareerViews
{
    using System;
    using System.Collections.Generic;
    using FenbeVex.Game.CareerSystem;
    using FenbeVex.IoC;
    using UnityEngine;

    public class CareerTrainingJobsTabView : AbstractCareerJobsTabView
    {
        [Inject]
        private ICareerTutorialHelper tutorialHelper;

        /// <summary>
        /// Finished jobs need no refresh here; the list is rebuilt on completion, promotion and
        /// addition.
        /// </summary>
        protected override void OnJobDone(CareerJobViewModel job)
        {
        }

        protected override void OnJobComplete(CareerJobModel obj)
        {
            UpdateJobViews();
        }

        protected override void OnPromote(CareerJobViewModel job)
        {
            UpdateJobStates();
            UpdateJobViews();
        }

        protected override void OnJobAdded(CareerJobModel newJob, CareerJobModel oldJob)
        {
            UpdateJobViews();
        }

        /// <summary>
        /// Old views are removed before the new ones are created, and states are applied last, once
        /// the views exist.
        /// </summary>
        private void UpdateJobViews()
        {
            RemoveJobViews();

            var nextJobs = viewModel.GetCurrentJobs(CareerJobType.Training);
            nextJobs.Sort(SortJobs);
            CreateJobViews(nextJobs);

            UpdateJobStates();
        }

        public override void ShowTab(CareerViewModel viewModel)
        {
            base.ShowTab(viewModel);

            UpdateJobViews();

            // The tutorial hook runs only after the rebuilt views exist.
            if (tutorialHelper.IsActive())
            {
                tutorialHelper.OnShowTrainingsTab(viewModel);
            }
        }

        private void UpdateJobStates()
        {
            if (!viewModel.HasActiveTraining())
            {
                UpdateJobStates(_  => true);
                return;
            }

            var activeJobs = GetActiveJobs();

            if (activeJobs.Count == 0)
            {
                UpdateJobStates(_ => false);
                return;
            }

            var activeJob = activeJobs[0];
            // Views are matched by config id, so only the view of the first active job gets true.
            UpdateJobStates(jobView => jobView.Job.Config.Id == activeJob.Config.Id);
        }

        private IList<CareerJobViewModel> GetActiveJobs()
        {
            var activeJobs = viewModel.GetActiveJobs(CareerJobType.Training);
            return activeJobs;
        }
    }
}
