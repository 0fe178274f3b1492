/*
 * Drives the career tutorial by reading and writing checkpoints. It limits which careers can be
 * opened until the journalism and fashion tutorial checkpoints are reached, and it records those
 * checkpoints when the first job of each career is promoted. After a job completes or the
 * trainings tab opens, it shows a tutorial popup once. Each popup records its own "seen"
 * checkpoint, so later calls skip it. When a level-up is hidden, the jobs view is made inert by
 * removing its buttons and is closed two seconds later.
 */
using System;
using System.Collections;

using Hollywood.Views.CareerViews;

using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;

using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.Game.CareerSystem
{
	internal class ActiveCareerTutorialHelper : Injectable, ICareerTutorialHelper, IDisposable
	{
		[Inject] private ICommandExecutor commandExecutor;
		[Inject] private PopUpManager popupManager;
		[Inject] private ICheckpointModel checkpointModel;

		[Inject] private GlobalViewModel globalViewModel;
		[Inject] private ICareerLocalStorageEntity careerStorage;
		[Inject] private ICareerModel careerModel;


		public bool IsActive()
		{
			return true;
		}

		/// <summary>
		/// The phone gate is checked first. Before the journalism checkpoint, only Journalism
		/// returns true. After that but before the fashion checkpoint, only one career is offered,
		/// chosen by the active job count. After both checkpoints, every type returns true.
		/// </summary>
		public bool IsCareerAccessPointAvailable(CareerType type)
		{
			if (!globalViewModel.CanShowPhone)
			{
				return false;
			}

			var isTutorial1Done = checkpointModel.IsReached("QuestUIItemClicked_StartJournalismCareerJob_Tag", 1);
			var isTutorial2Done = checkpointModel.IsReached("QuestUIItemClicked_StartFashionCareerJob_Tag", 1);

			if (!isTutorial1Done)
			{
				return type == CareerType.Journalism;
			}
			if (!isTutorial2Done)
			{
				// For example, with exactly one active job only Journalism is offered; with zero
				// or two active jobs only Fashion is offered.
				return careerModel.GetAllActiveJobs().Count == 1 ? type == CareerType.Journalism : type == CareerType.Fashion;
			}
			return true;
		}

		public void OnJobPromote(CareerJobViewModel job)
		{
			if (!IsTutorialJob(job.Config))
			{
				return;
			}
			// Only the first active state of a tutorial job closes the jobs view and records that
			// career's checkpoint. Other career types close the view but record nothing.
			if (job.IsFirstActiveState)
			{
				ClosePopup();
			    if (job.Config.CareerType == CareerType.Journalism)
			    {
			        var command = new UpdateCheckpointCommand("QuestUIItemClicked_StartJournalismCareerJob_Tag");
			        commandExecutor.Execute(command);
			    }
			    else if (job.Config.CareerType == CareerType.Fashion)
			    {
			        var command = new UpdateCheckpointCommand("QuestUIItemClicked_StartFashionCareerJob_Tag");
			        commandExecutor.Execute(command);
                }
			}
		}

		public void OnJobComplete(CareerJobModel job, CareerViewModel viewModel)
		{
			if (!IsTutorialJob(job.Config))
			{
				return;
			}
			var isTutorial2Done = checkpointModel.IsReached("QuestUIItemClicked_StartFashionCareerJob_Tag", 1);
			var isTutorial3Done = checkpointModel.IsReached("CareerSystemSpecializationPopupSeen", 1);
			// The specialization popup needs the fashion checkpoint. ShowTutorialJobsPopup then
			// records the specialization checkpoint, so it appears at most once.
			if (isTutorial2Done && !isTutorial3Done)
			{
				ShowTutorialJobsPopup(viewModel);
			}
		}

		public void OnShowTrainingsTab(CareerViewModel viewModel)
		{
			var isTutorial4Done = checkpointModel.IsReached("CareerSystemTrainingPopupSeen", 1);
			var hasTrainings = viewModel.GetCurrentJobs(CareerJobType.Training).Count > 0;
			// The popup appears only when at least one training job is current and the training
			// popup has not been seen.
			if (!isTutorial4Done && hasTrainings)
			{
				ShowTutorialTrainingsPopup(viewModel);
			}
		}


		public void OnLevelUpHide()
		{
			ClosePopupWithDelay();
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// A job counts as a tutorial job when it is not a training and its QuestTime is zero.
		/// </summary>
		private static bool IsTutorialJob(CareerJobConfig config)
		{
			return config.JobType != CareerJobType.Training && config.QuestTime == 0;
		}

		private void ClosePopup()
		{
			popupManager.Hide<CareerJobsView>();
		}

		private void ClosePopupWithDelay()
		{
			// If no CareerJobsView is open, nothing is blocked and no close is scheduled.
			var view = popupManager.Get<CareerJobsView>();
			if (view == null)
			{
				return;
			}
			// Buttons are removed at once so the view cannot be used during the two-second wait
			// before it is hidden.
			BlockUI(view.gameObject);
			CoroutineExecutor.StartCoroutine(ClosePopupWithDelayGenerator());
		}

		private IEnumerator ClosePopupWithDelayGenerator()
		{
			// WaitForSeconds uses scaled time, so a changed Time.timeScale stretches or shortens
			// this delay.
			yield return new WaitForSeconds(2);
			ClosePopup();
		}

		private void ShowTutorialJobsPopup(CareerViewModel viewModel)
		{
			// The checkpoint is written before the popup is shown, so it counts as seen even if
			// showing fails.
			var command = new UpdateCheckpointCommand("CareerSystemSpecializationPopupSeen");
			commandExecutor.Execute(command);
			var popup = popupManager.Show(viewModel.TutorialPopup) as StandardPopUp;
			popup.HeaderText = "career.tutorialpopup1.header";
			popup.Text1 = "career.tutorialpopup1.text1";
			// Both tutorial popups come from viewModel.TutorialPopup, so every field is set
			// explicitly here, including clearing Text2.
			popup.Text2 = null;
			popup.MiddleImage = viewModel.TutorialSprite1;
			popup.CancelButtonVisible = false;
			popup.PremiumButtonVisible = false;
			popup.CloseButtonVisible = true;
		}

		private void ShowTutorialTrainingsPopup(CareerViewModel viewModel)
		{
			var command = new UpdateCheckpointCommand("CareerSystemTrainingPopupSeen");
			commandExecutor.Execute(command);
			var popup = popupManager.Show(viewModel.TutorialPopup) as StandardPopUp;
			popup.HeaderText = "career.tutorialpopup2.header";
			popup.Text1 = "career.tutorialpopup2.text1";
			popup.Text2 = null;
			popup.MiddleImage = viewModel.TutorialSprite2;
			popup.CancelButtonVisible = false;
			popup.PremiumButtonVisible = false;
			popup.CloseButtonVisible = true;
		}

		private static void BlockUI(GameObject target)
		{
			var btns = target.GetComponentsInChildren<Button>();
			foreach (var btn in btns)
			{
				// Only the Button components are destroyed, at the end of the frame; their
				// GameObjects and graphics stay.
				UnityEngine.Object.Destroy(btn);
			}
		}

	}
}
