/*
 * Connects the level-up handler to the UI. Init subscribes to the handler's event and, if rewards
 * are pending, defers handler.Update until the game is initialized. Each level-up either shows
 * CareerLevelupPopup and grants rewards when it finishes hiding, or, in skip mode, grants them
 * immediately.
 */
using System;
using Hollywood.Views.CareerViews;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using FenbeVex.UI;

namespace FenbeVex.Game.CareerSystem
{
	public class FollowerLevelupViewController : IDisposable, Injectable
	{
		[Inject] private PopUpManager popupManager;
		[Inject] private ICommandExecutor commandExecutor;
		[Inject] private GlobalViewModel viewModel;
		[Inject] private IWaitForGameInitializedTask waitForGameInitializedTask;
		private IFollowerLevelupHandler handler;

		public void Init(IFollowerLevelupHandler handler)
		{
			this.Inject();
			this.handler = handler;
			// The handler is subscribed before the pending check, so the event raised by the
			// deferred Update reaches HandleCareerLevelUp.
			handler.OnCareerLevelUp += HandleCareerLevelUp;
			if (handler.HasPendingRewards())
			{
				waitForGameInitializedTask.Run(handler.Update);
			}
		}

		private void HandleCareerLevelUp(LevelUpData data)
		{
			if (!viewModel.SkipModeEnabled)
			{
				var popup = popupManager.Show<CareerLevelupPopup>();
				var careerViewModel = new CareerViewModel(data.career.Type);
				careerViewModel.Inject();
				popup.Init(careerViewModel);
				popup.Show(data.leveledUpAmount, data.userLevel, data.resRewards);
				// Rewards are granted only after the popup's hide completes, not when it opens.
				popup.OnHideComplete += GiveCareerLevelUpRewards;
			}
			else
			{
				GiveCareerLevelUpRewards(null);
			}
		}

		void GiveCareerLevelUpRewards(IPopUpView popupView)
		{
			var command = new GiveCareerLevelUpRewardsCommand();
			command.Inject();
			commandExecutor.Execute(command);
		}

		public void Dispose()
		{
			// Calling Dispose before Init, or a second time, does nothing because handler is null.
			if (handler == null)
			{
				return;
			}

			waitForGameInitializedTask.Dispose();
			handler.OnCareerLevelUp -= HandleCareerLevelUp;
			handler = null;
		}
	}
}
