/*
 * The stats card that rides on the follower slider handle. It shows the player name, follower
 * points and level, both per-job bonuses and the follower icon. SetText replaces every field at
 * once with already formatted strings.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
	public class CareerLevelStatsView : UIView
	{
		[SerializeField]
		private StandardText playerNameText;

		[SerializeField]
		private StandardText followerLevelText;

		[SerializeField]
		private StandardText followerPointsText;

		[SerializeField]
		private StandardText followerBonusPointsText;

		[SerializeField]
		private StandardText cashPointsText;

		[SerializeField]
		private Image iconImage;

		/// <summary>
		/// These expose the text elements' transforms as fly-in targets. CareerJobsViewJobsInfoView
		/// registers FollowerPointsTransform with the visual effects mediator.
		/// </summary>
		public Transform FollowerPointsTransform => followerPointsText.transform;

		public Transform FollowerBonusTransform => followerBonusPointsText.transform;

		public Transform CashBonusTransform => cashPointsText.transform;

		public void SetText(string playerName, string followerPoints, string followerLevel, string followerBonusPoints, string cashBonusPoints, Sprite icon)
		{
			playerNameText.text = playerName;
			followerPointsText.text = followerPoints;
			followerLevelText.text = followerLevel;
			followerBonusPointsText.text = followerBonusPoints;
			cashPointsText.text = cashBonusPoints;
			iconImage.sprite = icon;
		}
	}
}
