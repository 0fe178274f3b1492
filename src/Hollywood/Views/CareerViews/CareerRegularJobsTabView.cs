/*
 * Career jobs tab that lists freelance and regular jobs together. It rebuilds the job views
 * whenever a job is added or completed, or is promoted to active for the first time. After each
 * rebuild it sets the job view states and chooses between the job list, the no-jobs text and a
 * gate reached view. It also toggles a panel shown when active jobs exist but none is regular or
 * freelance, and it forwards tutorial hooks while the tutorial helper is active.
 */
namespace Hollywood.Views.CareerViews
{ 
    using FenbeVex.Game.CareerSystem;
    using FenbeVex.IoC;
    using FenbeVex.Localization;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CareerRegularJobsTabView : AbstractCareerJobsTabView
    {
        [SerializeField]
        private Transform gateReachedView;
        [SerializeField]
        private StandardText gateReachedText;
        [SerializeField]
        private StandardText title;
        [SerializeField]
        private Transform jobActivePanel;
        [SerializeField]
        private Transform jobsScrollView;

        [Inject]
        private ICareerTutorialHelper tutorialHelper;
        [Inject]
        private ILocalizationManager localizationManager;
        protected override void OnPromote(CareerJobViewModel job)
        {
            // The first promotion to active triggers a full rebuild; later promotions only refresh
            // the states and panels of the existing views.
            if (job.IsFirstActiveState)
            {
                UpdateJobViews();
            }
            else
            {
                UpdateJobStates();
                UpdateAvailableJobsComponents();
                UpdateJobActivePanel();
            }

            if (tutorialHelper.IsActive())
            {
                tutorialHelper.OnJobPromote(job);
            }
        }

        /// <summary>
        /// Finishing a job changes nothing in this tab.
        /// </summary>
        protected override void OnJobDone(CareerJobViewModel job)
        {
        }

        protected override void OnJobComplete(CareerJobModel job)
        {
            UpdateJobViews();

            if (tutorialHelper.IsActive())
            {
                tutorialHelper.OnJobComplete(job, viewModel);
            }
        }

        protected override void OnJobAdded(CareerJobModel newJob, CareerJobModel oldJob)
        {
            UpdateJobViews();
        }

        private void UpdateJobViews()
        {
            RemoveJobViews();
            // Freelance jobs are added before regular ones, and the merged list is then reordered
            // by SortJobs.
            List<CareerJobViewModel> current = viewModel.GetCurrentJobs(CareerJobType.Freelance);
            List<CareerJobViewModel> currentRegular = viewModel.GetCurrentJobs(CareerJobType.Regular);
            current.AddRange(currentRegular);
            current.Sort(SortJobs);
            CreateJobViews(current);
            UpdateJobStates();
            UpdateAvailableJobsComponents();
            UpdateJobActivePanel();
        }

        public override void ShowTab(CareerViewModel viewModel)
        {
            // Tells the view model that the freelance view opened; HideTab sends the matching
            // close event.
            viewModel.DispatchFreelanceViewEvent(open: true);
            // The title is built from the career name's text key, not from a localized lookup.
            title.text = string.Format("{0} Jobs", viewModel.CareerConfig.CareerName.TextKey);
            base.ShowTab(viewModel);
            UpdateJobViews();
        }

        public override void HideTab()
        {
            viewModel.DispatchFreelanceViewEvent(open: false);
            base.HideTab();
        }

        protected override void UpdateAvailableJobsComponents()
        {
            // Once the gate is reached, every job list component is hidden and only the gate
            // message is shown, filled with the episode id that unblocks it. The base update is
            // skipped.
            if (viewModel.IsGateReached())
            {
                availableJobsWidgedHolder.gameObject.SetActive(false);
                jobsScrollView.gameObject.SetActive(false);
                noJobsAvailableInfoText.gameObject.SetActive(false);
                jobActivePanel.gameObject.SetActive(false);
                gateReachedView.gameObject.SetActive(true);
                gateReachedText.TextKey = string.Format(localizationManager.Get("career.jobs.gate_reached"),
                                                                    viewModel.GetEpisodeIdToUnblockGate());
                return;
            }

            base.UpdateAvailableJobsComponents();
            jobsScrollView.gameObject.SetActive(true);
            gateReachedView.gameObject.SetActive(false);
        }

        private void UpdateJobActivePanel()
        {
            // The panel appears only when the view model reports active jobs but none of them is
            // regular or freelance.
            jobActivePanel.gameObject.SetActive(viewModel.HasActiveJobs() && GetActiveJobs().Count == 0);
        }

        private IList<CareerJobViewModel> GetActiveJobs()
        {
            List<CareerJobViewModel> activeJobs = viewModel.GetActiveJobs(CareerJobType.Regular);
            activeJobs.AddRange(viewModel.GetActiveJobs(CareerJobType.Freelance));

            return activeJobs;
        }

        private void UpdateJobStates()
        {
            // With no active jobs, the predicate is true for every job view. With active jobs of
            // other types only, it is false for all of them. Otherwise it is true only for the
            // view whose config id matches the first active job, with regular jobs ahead of
            // freelance ones.
            if (!viewModel.HasActiveJobs())
            {
                UpdateJobStates(_ => true);
            }
            else
            {
                IList<CareerJobViewModel> activeJobs = GetActiveJobs();
                if (activeJobs.Count == 0)
                {
                    UpdateJobStates(_ => false);
                }
                else
                {
                    CareerJobViewModel activeJob = activeJobs[0];
                    UpdateJobStates(jobView => jobView.Job.Config.Id == activeJob.Config.Id);
                }
            }
        }
    }
}
