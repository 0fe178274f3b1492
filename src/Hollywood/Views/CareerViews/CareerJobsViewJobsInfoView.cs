/*
 * Draws a vertical follower-points bar, with a player stats card riding on the slider handle and
 * up to six level milestone markers placed along the bar. Show and Init run the same refresh
 * sequence, and GameResourceEvents for the points resource run it again; a completed job refreshes
 * only the stats card. UpdatePlayerStats must run before the slider, scroll and fly-in steps,
 * because those read playerStats and UpdatePlayerStats creates it on first use. After layout, the
 * scroll content is shifted toward the stats card, limited by the content bounds.
 */
using Hollywood.Views.VisualEffects;
using FenbeVex.Core.UI;
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
	public class CareerJobsViewJobsInfoView : UIView, Injectable
	{
		[Inject]
		private IEventManager eventManager;

		[Inject]
		private IWidgetManager widgetManager;

		[Inject]
		private IVisualEffectsMediator visualEffectsMediator;

		[SerializeField]
		private Slider followerSlider;

		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		private RectTransform content;

		[SerializeField]
		private RectTransform statsWidgetHolder;

		private CareerViewModel viewModel;

		private CareerLevelStatsView playerStats;

		/// <summary>
		/// A fixed pool of six marker widgets. PlaceMilestone creates them on demand and later
		/// refreshes reuse them. Slot 0 holds the level below the shown window.
		/// </summary>
		private CareerLevelMilestoneView[] mileStones;

		public override void Show()
		{
			base.Show();
			// UpdatePlayerStats creates playerStats. UpdateSlider, UpdateScrollRectContentPosition
			// and RegisterFlyInPoints all read it, so this order must be kept.
			UpdateMilestones();
			UpdatePlayerStats();
			UpdateSlider();
			UpdateScrollRectContentPosition();
			RegisterFlyInPoints();
		}

		public void Init(CareerViewModel model)
		{
			viewModel = model;
			viewModel.OnJobComplete += OnJobCompleteHandler;
			UpdateMilestones();
			UpdatePlayerStats();
			UpdateSlider();
			UpdateScrollRectContentPosition();
			RegisterFlyInPoints();
			// The resource listener is added only when an event manager was injected. OnDestroy
			// makes the same check before removing it.
			if (eventManager != null)
			{
				eventManager.AddListener<GameResourceEvent>(HandleGameResourceEvent);
			}
			// The slider listener is added after the first UpdateSlider, which is why UpdateSlider
			// calls the handler directly.
			followerSlider.onValueChanged.AddListener(OnSliderValueChangeHandler);
		}

		private void OnJobCompleteHandler(CareerJobModel obj)
		{
			UpdatePlayerStats();
		}

		private void UpdateSlider()
		{
			followerSlider.maxValue = viewModel.MaxPointsForBar;
			followerSlider.minValue = viewModel.MinPointsForBar;
			// The slider's height is set to PointsBarLength and its parent is made 500 units
			// taller. For example, a length of 1200 gives a parent 1700 high.
			int pointsBarLength = viewModel.PointsBarLength;
			RectTransform rectTransform = followerSlider.As<RectTransform>();
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, pointsBarLength);
			rectTransform = followerSlider.transform.parent.As<RectTransform>();
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, pointsBarLength + 500);
			int followerPoints = viewModel.GetFollowerPoints();
			followerSlider.value = followerPoints;
			// Called directly so the stats card follows the handle even when setting value raises
			// no change event.
			OnSliderValueChangeHandler(0f);
		}

		private void HandleGameResourceEvent(GameResourceEvent e)
		{
			switch (e.type)
			{
			case GameResourceEvent.GameResourceEventType.UpdateView:
				// Ignores other event types, events without a config, and resources that the model
				// does not treat as points.
				if (!(e.config == null) && viewModel.IsPointsResource(e.config))
				{
					UpdateMilestones();
					UpdatePlayerStats();
					UpdateSlider();
					UpdateScrollRectContentPosition();
				}
				break;
			}
		}

		private void OnSliderValueChangeHandler(float arg0)
		{
			// Moves the stats card to the handle's world position. Making it the last sibling
			// draws it above the milestone markers that share statsWidgetHolder.
			playerStats.transform.position = followerSlider.handleRect.position;
			playerStats.transform.SetAsLastSibling();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (viewModel != null)
			{
				viewModel.OnJobComplete -= OnJobCompleteHandler;
			}
			if (eventManager != null)
			{
				eventManager.RemoveListener<GameResourceEvent>(HandleGameResourceEvent);
			}
		}

		private void UpdatePlayerStats()
		{
			// Created once and reused. This same instance supplies the fly-in target registered in
			// RegisterFlyInPoints.
			if (playerStats == null)
			{
				playerStats = widgetManager.Show<CareerLevelStatsView>(statsWidgetHolder);
			}
			string getUserName = viewModel.GetUserName;
			string followerPoints = viewModel.FollowerPoints;
			string followerLevelName = viewModel.FollowerLevelName;
			string cashBonus = viewModel.GetCurrentCashBonus.ToString();
			string followerBonusPoints = viewModel.GetCurrentFolowerBonus.ToString();
			Sprite icon = viewModel.CareerConfig.FollowersResourceConfig.sprite;
			playerStats.SetText(getUserName, followerPoints, followerLevelName, followerBonusPoints, cashBonus, icon);
		}

		private void UpdateMilestones()
		{
			if (mileStones == null)
			{
				mileStones = new CareerLevelMilestoneView[6];
			}
			int[] milestones = viewModel.Milestones;
			int followerLevel = viewModel.GetFollowerLevel();
			// The window starts two levels below the current level and spans up to five
			// thresholds. Example: with 10 thresholds and follower level 5, start is 3 and end is
			// 7. Slot 0 then shows level 3 at milestones[2], and slots 1 to 5 show levels 4 to 8
			// at milestones[3] to milestones[7].
			int value = followerLevel - 2;
			int start = Mathf.Max(0, value);
			int end = Mathf.Min(milestones.Length - 1, start + 4);
			int maxValue = viewModel.MaxPointsForBar;
			int minValue = viewModel.MinPointsForBar;
			int index = 1;
			int points;
			// At the bottom of the list, slot 0 stands for level 0 at zero points.
			if (start == 0)
			{
				points = 0;
			}
			else
			{
				points = milestones[start - 1];
			}
			PlaceMilestone(0, start, points, maxValue, minValue);
			for (int i = start; i <= end; i++)
			{
				points = milestones[i];
				// milestones[i] is the threshold shown under the name for level i + 1.
				int milestone = i + 1;
				PlaceMilestone(index, milestone, points, maxValue, minValue);
				index++;
			}
			// Slots beyond the filled window are hidden. For example, with only three thresholds,
			// slots 4 and 5 are hidden.
			for (; index < mileStones.Length; index++)
			{
				if (mileStones[index] != null)
				{
					mileStones[index].gameObject.SetActive(value: false);
				}
			}
		}

		private void RegisterFlyInPoints()
		{
			visualEffectsMediator.SetCareerFollowerView(playerStats.FollowerPointsTransform);
		}

		private void PlaceMilestone(int index, int milestone, int points, int max, int min)
		{
			if (mileStones[index] == null)
			{
				mileStones[index] = widgetManager.Show<CareerLevelMilestoneView>(statsWidgetHolder);
			}
			// A threshold below the bar's minimum falls off the bar, so its marker is hidden.
			if (points < min)
			{
				mileStones[index].gameObject.SetActive(value: false);
				return;
			}
			mileStones[index].gameObject.SetActive(value: true);
			string followerLevelName = viewModel.GetFollowerLevelName(milestone);
			mileStones[index].SetText(points.ToString(), followerLevelName, viewModel.CareerConfig.FollowersResourceConfig.sprite);
			// Copies the handle's world position so the marker lines up with the bar. Only its
			// anchored y is replaced below.
			mileStones[index].transform.position = followerSlider.handleRect.position;
			float sliderHeight = followerSlider.As<RectTransform>().rect.height;
			points -= min;
			// Offsets the marker downward from the handle in proportion to points above min.
			// Example: height 1000, min 100, max 600, points 400 gives -1000 + 300*1000/500 =
			// -400.
			float anchoredPos = (float)(-sliderHeight + points * sliderHeight / (max - min));
			RectTransform rectTransform = mileStones[index].transform.As<RectTransform>();
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			mileStones[index].transform.As<RectTransform>().anchoredPosition = new Vector3(anchoredPosition.x, anchoredPos);
		}

		public void UpdateScrollRectContentPosition(bool keepXPos = true)
		{
			RectTransform rectTransform = playerStats.transform.As<RectTransform>();
			// Forces a layout pass so the world positions read below reflect the latest changes.
			Canvas.ForceUpdateCanvases();
			Vector2 b = scrollRect.transform.InverseTransformPoint(rectTransform.position);
			Vector2 a = scrollRect.transform.InverseTransformPoint(content.position);
			// The y offset between the content and the stats card becomes the content's new
			// anchored y. It is limited to half the overflow in each direction; for example,
			// content 2000 high in an 800 viewport limits y to between -600 and 600.
			Vector2 vector = a - b;
			float viewportHeight = scrollRect.viewport.rect.height;
			float contentHeight = content.rect.height;
			float minY = -1f * (contentHeight - viewportHeight) / 2f;
			float maxY = 1f * (contentHeight - viewportHeight) / 2f;
			float y = Mathf.Clamp(vector.y, minY, maxY);
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
		}
	}
}
