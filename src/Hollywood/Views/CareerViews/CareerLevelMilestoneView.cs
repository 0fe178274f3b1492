/*
 * Shows one marker on the follower bar: a level name, its threshold points and the follower icon.
 * CareerJobsViewJobsInfoView positions it and fills it through SetText.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
	public class CareerLevelMilestoneView : UIView
	{
		[SerializeField]
		private StandardText followerLevelText;

		[SerializeField]
		private StandardText followerPointsText;

		[SerializeField]
		private Image iconImage;

		public void SetText(string followerPoints, string followerLevel, Sprite icon)
		{
			followerPointsText.text = followerPoints;
			followerLevelText.text = followerLevel;
			iconImage.sprite = icon;
		}
	}
}
