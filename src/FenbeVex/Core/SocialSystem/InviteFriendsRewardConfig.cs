/*
 * Serializable Unity config tier that pairs an install threshold with the resource transactions
 * that tier grants.
 */
using System;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.Core.SocialSystem
{
	[Serializable]
	public class InviteFriendsRewardConfig: LanveTor
	{
		[Tooltip("Number of installations required to activate the rewards.")]
		public uint requiredInstalls;

		public GameResourceTransaction[] transactions;
	}
}
