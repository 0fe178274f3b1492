/*
 * Base class for tabs that list career jobs. ShowTab stores the view model, subscribes to its job
 * added and complete events, sets the icon and starts an empty widget list. Subclasses call
 * CreateJobViews to build one widget per incomplete job, subscribing to each job's promote and
 * done events. HideTab unsubscribes from the view model, and RemoveJobViews detaches and destroys
 * every widget. SortJobs gives subclasses a display order.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    public abstract class AbstractCareerJobsTabView : UIView, ITabView
    {
        [SerializeField] private AbstractCareerJobWidget jobsWidgedPrefab;
        [SerializeField] protected RectTransform availableJobsWidgedHolder;
        [SerializeField] protected StandardText noJobsAvailableInfoText;
        [SerializeField] private Image careerIcon;

        protected List<AbstractCareerJobWidget> jobViews;
        protected CareerViewModel viewModel;

        protected abstract void OnPromote(CareerJobViewModel job);
        protected abstract void OnJobDone(CareerJobViewModel job);
        protected abstract void OnJobAdded(CareerJobModel newJob, CareerJobModel oldJob);
        protected abstract void OnJobComplete(CareerJobModel obj);

        public virtual void HideTab()
        {
            // If HideTab runs before any ShowTab, unsubscribing is skipped, and RemoveJobViews
            // returns early on the null list.
            if (viewModel != null)
            {
                viewModel.OnJobAdded -= OnJobAdded;
                viewModel.OnJobComplete -= OnJobComplete;
            }
            RemoveJobViews();
        }

        public virtual void ShowTab(CareerViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.OnJobAdded += OnJobAdded;
            viewModel.OnJobComplete += OnJobComplete;
            careerIcon.sprite = viewModel.CareerConfig.CareerJobsViewIcon;
            // A fresh list is created on each ShowTab. RemoveJobViews only tears down widgets held
            // in the current list.
            jobViews = new List<AbstractCareerJobWidget>();
        }

        protected void RemoveJobViews()
        {
            if (jobViews == null)
                return;
            foreach (var jobView in jobViews)
            {
                // Job events are detached before the widget is destroyed, so the job no longer
                // calls back into this tab.
                jobView.Job.OnPromote -= OnPromote;
                jobView.Job.OnDone -= OnJobDone;
                jobView.Dispose();
                DestroyImmediate(jobView);
            }
            jobViews.Clear();
            // DestroyImmediate removes the widget component; RemoveChildren then clears the
            // holder's child objects.
            availableJobsWidgedHolder.RemoveChildren();
        }

        protected void CreateJobViews(List<CareerJobViewModel> jobs)
        {
            foreach (var job in jobs)
            {
                // Completed jobs get no widget and no event subscription.
                if (!job.IsComplete)
                {
                    var view = Instantiate(jobsWidgedPrefab, availableJobsWidgedHolder);
                    job.OnPromote += OnPromote;
                    job.OnDone += OnJobDone;
                    // Injection happens before SetData, so the widget has its dependencies when it
                    // receives the job.
                    view.InjectMono();
                    view.SetData(job, viewModel);
                    jobViews.Add(view);
                }
            }
            UpdateAvailableJobsComponents();
        }

        protected virtual void UpdateAvailableJobsComponents()
        {
            // If either reference is unassigned, visibility is left untouched.
            if (availableJobsWidgedHolder == null ||
                noJobsAvailableInfoText == null)
            {
                return;
            }

            // For example, when every job is complete the list is empty, so the holder is hidden
            // and the no-jobs text is shown.
            var hasJobs = jobViews.Count > 0;
            availableJobsWidgedHolder.gameObject.SetActive(hasJobs);
            noJobsAvailableInfoText.gameObject.SetActive(!hasJobs);
        }

        protected void UpdateJobStates(Func<AbstractCareerJobWidget, bool> predicate)
        {
            foreach (var widget in jobViews)
            {
                widget.UpdateState(predicate(widget));
            }
        }

        /// <summary>
        /// Comparison for sorting. New jobs go after jobs that are not new. Among jobs with the
        /// same newness, Freelance goes after other types. Otherwise the earlier
        /// JobCurrentStateStartAt comes first. For example, a new non-Freelance job against an
        /// older Freelance job returns 1, so the new job is placed later.
        /// </summary>
        protected int SortJobs(CareerJobViewModel job1, CareerJobViewModel job2)
        {
            if (job1.IsNew && !job2.IsNew)
            {
                return 1;
            }
            if (job2.IsNew && !job1.IsNew)
            {
                return -1;
            }
            if (job2.Config.JobType != CareerJobType.Freelance && job1.Config.JobType == CareerJobType.Freelance)
            {
                return 1;
            }
            if (job1.Config.JobType != CareerJobType.Freelance && job2.Config.JobType == CareerJobType.Freelance)
            {
                return -1;
            }
            return job1.JobCurrentStateStartAt.CompareTo(job2.JobCurrentStateStartAt);
        }
    }
}
