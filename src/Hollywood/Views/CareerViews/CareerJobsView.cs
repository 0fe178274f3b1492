/*
 * Runs a popup with two tabs, jobs and training, over a shared CareerViewModel. Init wires each
 * tab toggle to a generic show/hide path. Turning a toggle on creates that tab's widget under the
 * anchor and picks which left-side stats panel to show; turning it off tears the tab down. A
 * highlight pin on the training toggle follows the model: adding a training job resets the seen
 * flag, and opening the training tab sets it. UpdateWidgets rebuilds the cash, energy and diamond
 * bars, and their transforms go to the visual effects mediator as fly-in targets.
 */
using System.Collections.Generic;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.UI;
using Hollywood.Views.VisualEffects;
using FenbeVex.Core.UI;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Toggle = FenbeVex.UI.ToggleButton;

namespace Hollywood.Views.CareerViews
{
	public class CareerJobsView : PopupView, ICareerJobsView
	{
		/// <summary>
		/// Keys for togglerById. NavigateToTab takes one of these to select a tab.
		/// </summary>
		public enum TabIds
		{
			Jobs,
			Training
		}

		[Inject]
		private GlobalViewModel globalViewModel;

		[SerializeField, Header("Bars")]
		private Transform cashBarPanel;

		[SerializeField]
		private Transform energyBarPanel;

		[SerializeField]
		private Transform diamondsBarPanel;

		[SerializeField, Header("Training Stat Info View")]
		private CareerJobsViewTrainingsInfoView trainingsLeftSideView;

		[SerializeField, Header("Jobs Stat Info View")]
		private CareerJobsViewJobsInfoView2 jobsLeftSideView;

		[SerializeField, Header("Anchor for TabViews")]
		private GameObject anchor;

		[SerializeField, Header("Toggles")]
		private Toggle jobsViewToggle;

		[SerializeField]
		private Toggle trainingsViewToggle;

		[Inject]
		private IWidgetManager widgetManager;

		[Inject]
		private IVisualEffectsMediator visualEffectsMediator;

		[SerializeField, Header("Tooltip Locked Training")]
		private Button tooltipTriggerButton;

		[SerializeField]
		private RectTransform tooltipAnchorPanel;

		[SerializeField]
		private GameObject trainingsViewHighlightPin;

		/// <summary>
		/// The tab widget currently under the anchor. ShowTab checks its type so it does not create
		/// a tab that is already shown.
		/// </summary>
		private ITabView currentTab;

		private CareerViewModel viewModel;

		private CashBarView cashBarView;

		private DiamondsBarView diamondsBarView;

		/// <summary>
		/// Maps each tab id to its toggle. RegisterToggler fills it, ShowTab searches it for the
		/// toggle that is on, and OnDestroy sets it to null.
		/// </summary>
		private IDictionary<TabIds, UnityEngine.UI.Toggle> togglerById = new Dictionary<TabIds, UnityEngine.UI.Toggle>();

		public void Init(CareerViewModel model)
		{
			viewModel = model;
			viewModel.OnJobComplete += OnJobCompleteHandler;
			viewModel.OnJobAdded += OnJobAddedHandler;
			GlobalViewModel globalViewModel = this.globalViewModel;
			// Marks the career jobs popup as open in shared state. OnDestroy sets the flag back to
			// false.
			globalViewModel.CareerJobsViewIsOpen = true;
			// Both toggles start off and get their listeners here, so the NavigateToTab call below
			// is what shows the first tab.
			RegisterToggler<CareerRegularJobsTabView>(jobsViewToggle, TabIds.Jobs);
			RegisterToggler<CareerTrainingJobsTabView>(trainingsViewToggle, TabIds.Training);
			trainingsLeftSideView.Inject();
			trainingsLeftSideView.Init(model);
			UpdateTrainingHighLightPin();
			jobsLeftSideView.Inject();
			jobsLeftSideView.Init(model);
			// Both side panels start hidden. ShowTab shows the one that matches the selected tab.
			trainingsLeftSideView.gameObject.SetActive(value: false);
			jobsLeftSideView.gameObject.SetActive(value: false);
			NavigateToTab(TabIds.Jobs);
			jobsViewToggle.selectedIcon = this.viewModel.CareerConfig.JobTabSelectedIconSprite;
			jobsViewToggle.notSelectedIcon = this.viewModel.CareerConfig.JobTabIconSprite;
			trainingsViewToggle.selectedIcon = this.viewModel.CareerConfig.TrainingTabSelectedIconSprite;
			trainingsViewToggle.notSelectedIcon = this.viewModel.CareerConfig.TrainingTabIconSprite;
			// This reads cashBarView and diamondsBarView, which only UpdateStatusBars assigns. The
			// bars must already have been built through UpdateWidgets when Init runs.
			RegisterFlyInPoints();
			// When the training toggle can't be clicked, an overlay button is switched on so a
			// click shows why the tab is locked.
			if (!trainingsViewToggle.interactable)
			{
				tooltipTriggerButton.onClick.AddListener(TrainingTooltipHandler);
				tooltipTriggerButton.gameObject.SetActive(value: true);
			}
		}

		private void TrainingTooltipHandler()
		{
			string header = string.Format("trainingTab.tooltip.locked.header".Translate());
			string description = string.Format("trainingTab.tooltip.locked.text".Translate());
			// The tooltip is parented under tooltipAnchorPanel but positioned below the training
			// toggle.
			TooltipView tooltipView = widgetManager.Show<TooltipView>(tooltipAnchorPanel, false, false, false, true);
			tooltipView.SetData(header, description, null, null);
			tooltipView.SetPosition(trainingsViewToggle.transform.position, AbstractTooltipView.Aligment.BOTTOM);
		}

		private void OnJobAddedHandler(CareerJobModel newJob, CareerJobModel oldJob)
		{
			// Only training jobs affect the pin. A new regular job leaves the seen flag unchanged.
			if (newJob.Config.JobType == CareerJobType.Training)
			{
				viewModel.HasNewTrainingsAvailableSeen = false;
				UpdateTrainingHighLightPin();
			}
		}

		public override void UpdateWidgets()
		{
			base.UpdateWidgets();
			UpdateStatusBars();
		}

		private void UpdateStatusBars()
		{
			// Each panel is emptied before a new widget is shown in it, so repeated calls do not
			// stack bars.
			energyBarPanel.RemoveChildren();
			EnergyBarView energyBarView = widgetManager.Show<EnergyBarView>(energyBarPanel);
			cashBarPanel.RemoveChildren();
			cashBarView = widgetManager.Show<CashBarView>(cashBarPanel);
			diamondsBarPanel.RemoveChildren();
			diamondsBarView = widgetManager.Show<DiamondsBarView>(diamondsBarPanel);
			cashBarView.InitValues();
			diamondsBarView.InitValues();
			energyBarView.InitValues();
		}

		private void RegisterFlyInPoints()
		{
			visualEffectsMediator.SetCashView(cashBarView.transform);
			visualEffectsMediator.SetDiamondsView(diamondsBarView.transform);
		}

		public void NavigateToTab(TabIds tabId)
		{
			// Throws for an id that was never registered. Turning the toggle on fires its
			// listener, which calls UpdateTab with true and so shows the tab.
			UnityEngine.UI.Toggle toggle = togglerById[tabId];
			toggle.isOn = true;
		}

		private void RegisterToggler<TViewClass>(UnityEngine.UI.Toggle toggler, TabIds tabId, bool isActive = false) where TViewClass : UIView
		{
			togglerById[tabId] = toggler;
			// isOn is set before the listener is added, so registering a toggle never triggers
			// UpdateTab.
			toggler.isOn = isActive;
			toggler.onValueChanged.AddListener(UpdateTab<TViewClass>);
		}

		/// <summary>
		/// Receives the toggle's new value. On shows tab T; off removes whatever tab is current.
		/// </summary>
		private void UpdateTab<T>(bool toggleValue) where T : UIView
		{
			if (toggleValue)
			{
				ShowTab<T>();
			}
			else
			{
				HideCurrentTab();
			}
		}

		private void ShowTab<T>() where T : UIView
		{
			// Asking for the tab type that is already current does nothing, so no widget is
			// recreated.
			if (!(currentTab is T))
			{
				anchor.transform.RemoveChildren();
				currentTab = (widgetManager.Show<T>(anchor.transform, true, true, false, false) as ITabView);
				currentTab.ShowTab(viewModel);
				// The side panel is chosen by the first toggle found on. If none is on, it
				// defaults to Jobs.
				TabIds tabIds = TabIds.Jobs;
				foreach (KeyValuePair<TabIds, UnityEngine.UI.Toggle> item in togglerById)
				{
					if (item.Value.isOn)
					{
						tabIds = item.Key;
						break;
					}
				}
				trainingsLeftSideView.gameObject.SetActive(value: false);
				jobsLeftSideView.gameObject.SetActive(value: false);
				if (tabIds == TabIds.Jobs)
				{
					jobsLeftSideView.Show();
					return;
				}
				// Opening the training tab counts as seeing the new trainings, so the flag is set
				// and the pin is refreshed.
				trainingsLeftSideView.Show();
				viewModel.HasNewTrainingsAvailableSeen = true;
				UpdateTrainingHighLightPin();
			}
		}

		private void HideCurrentTab()
		{
			// Does nothing before any tab has been shown. currentTab keeps its reference after the
			// tab is hidden.
			if (!(currentTab == null))
			{
				currentTab.HideTab();
				anchor.transform.RemoveChildren();
			}
		}

		private void UpdateTrainingHighLightPin()
		{
			// The pin is visible exactly when the model reports new trainings available.
			bool hasNewTrainingsAvailable = viewModel.HasNewTrainingsAvailable;
			trainingsViewHighlightPin.gameObject.SetActive(hasNewTrainingsAvailable);
		}

		protected override void OnDestroy()
		{
			// Teardown detaches the tooltip listener, hides the tab, removes the toggle listeners
			// and empties the map, clears the open flag and unsubscribes from the model. The base
			// OnDestroy runs last.
			tooltipTriggerButton.onClick.RemoveAllListeners();
			HideCurrentTab();
			if (togglerById != null)
			{
				foreach (UnityEngine.UI.Toggle value in togglerById.Values)
				{
					value.onValueChanged.RemoveAllListeners();
				}
				togglerById.Clear();
				togglerById = null;
			}
			if (globalViewModel != null)
			{
				globalViewModel.CareerJobsViewIsOpen = false;
			}
			if (viewModel != null)
			{
				viewModel.OnJobComplete -= OnJobCompleteHandler;
				viewModel.OnJobAdded -= OnJobAddedHandler;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Refreshes the training pin every time any job completes.
		/// </summary>
		private void OnJobCompleteHandler(CareerJobModel obj)
		{
			UpdateTrainingHighLightPin();
		}

		public override void Hide()
		{
			UnityEngine.Debug.Log("123");
			base.Hide();
		}
	}
}
