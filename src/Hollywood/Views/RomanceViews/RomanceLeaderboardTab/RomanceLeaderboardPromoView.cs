/*
 * Declares a UIView that holds an image and three text fields assigned in the inspector, and has a
 * parameterless SetData with an empty body.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceLeaderboardTab
{
	public class RomanceLeaderboardPromoView : UIView
	{
		[SerializeField] Image image = default;
		[SerializeField] StandardText header = default;
		[SerializeField] StandardText body = default;
		[SerializeField] StandardText comment = default;

		public RomanceLeaderboardPromoView()
		{
		}

		public void SetData()
		{
		}
	}
}
