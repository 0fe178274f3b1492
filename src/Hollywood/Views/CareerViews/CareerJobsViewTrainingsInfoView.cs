/*
 * Fills the training tab's player stats panel from the CareerViewModel and keeps it current. Any
 * GameResourceEvent, whatever its type, and every completed job cause all values to be read again
 * from the model. Init also registers the two bonus icons with the visual effects mediator as
 * fly-in targets. OnDestroy removes both subscriptions.
 */
using Hollywood.Views.VisualEffects;
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
	public class CareerJobsViewTrainingsInfoView : UIView, Injectable
	{
		[Inject]
		private IVisualEffectsMediator visualEffectsMediator;

		[Inject]
		private IEventManager eventManager;

		[SerializeField, Header("Views")]
		private StandardText playerNameLabel;

		[SerializeField]
		private StandardText careerTitle;

		[SerializeField]
		private StandardText followerAmount;

		[SerializeField]
		private Image followerIcon;

		[SerializeField]
		private Image followerBonusIcon;

		[SerializeField]
		private StandardText followerBonusText;

		[SerializeField]
		private Image cashBonusIcon;

		[SerializeField]
		private StandardText cashBonusText;

		private CareerViewModel viewModel;

		public void Init(CareerViewModel model)
		{
			viewModel = model;
			viewModel.OnJobComplete += OnJobCompleteHandler;
			// The resource subscription is made only when an event manager was injected.
			if (eventManager != null)
			{
				eventManager.AddListener<GameResourceEvent>(HandleGameResourceEvent);
			}
			UpdatePlayerStats();
			RegisterFlyInPoints();
		}

		private void UpdatePlayerStats()
		{
			playerNameLabel.text = viewModel.GetUserName;
			followerAmount.text = viewModel.FollowerPoints;
			careerTitle.text = viewModel.FollowerLevelName;
			followerIcon.sprite = viewModel.CareerConfig.FollowersResourceConfig.sprite;
			followerBonusText.text = viewModel.GetCurrentFolowerBonus.ToString() + " per job";
			followerBonusIcon.sprite = viewModel.CareerConfig.FollowersResourceConfig.sprite;
			cashBonusText.text = viewModel.GetCurrentCashBonus.ToString() + " per job";
		}

		private void HandleGameResourceEvent(GameResourceEvent e)
		{
			// Unlike the jobs info view, this handler does not check the event type or resource
			// before refreshing.
			UpdatePlayerStats();
		}

		private void OnJobCompleteHandler(CareerJobModel obj)
		{
			UpdatePlayerStats();
		}

		private void RegisterFlyInPoints()
		{
			visualEffectsMediator.SetCareerFollowerBonusView(followerBonusIcon.transform);
			visualEffectsMediator.SetCareerCashBonusView(cashBonusIcon.transform);
		}

		protected override void OnDestroy()
		{
			if (viewModel != null)
			{
				viewModel.OnJobComplete -= OnJobCompleteHandler;
				// The model reference is dropped once the handler has been unsubscribed.
				viewModel = null;
			}
			if (eventManager != null)
			{
				eventManager.RemoveListener<GameResourceEvent>(HandleGameResourceEvent);
			}
			base.OnDestroy();
		}
	}
}
