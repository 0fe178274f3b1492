using System;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Game.Common;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.RomanceSystem.Configs
{
	/// <summary>
	///     List of gestures scriptable object for romance leaderboard.
	/// </summary>
	public class RomanceGesturesConfig : LanveTor
	{
		public RomanceLeaderboardGestureConfig[] Gestures;
	}

	/// <summary>
	/// Config class for  gesture in romance leaderboard.
	/// </summary>
	[Serializable]
	public class RomanceLeaderboardGestureConfig
	{
		[Uid(UidAttribute.UidType.Base36, "gesture-{0}")]
		public string ComponentId;
		public string HeaderTextKey;
		public string BodyTextKey;
		/// <summary>
		/// Cooldown is given in seconds.
		/// </summary>
		public int CooldownInSeconds;
		public GameResourceTransaction[] RequiredResources;
		public GameResourceTransaction[] RewardResources;
	}
}
