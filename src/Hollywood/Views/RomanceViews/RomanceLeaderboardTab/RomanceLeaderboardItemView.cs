/*
 * Row view for one romance leaderboard entry. SetData writes the rank and name strings, as the
 * caller formatted them, straight into its two inspector-assigned text fields.
 */
using FenbeVex.Core.Utilities.Extensions;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceLeaderboardTab
{
	public class RomanceLeaderboardItemView : UIView
	{
		[SerializeField] private StandardText userRankText = default;
		[SerializeField] private StandardText userNameText = default;
		
		public RomanceLeaderboardItemView()
		{
		}

		public void SetData(string userRank, string userName, bool isPlayer)
		{
			userRankText.text = userRank;
			userNameText.text = userName;
		}
	}
}
