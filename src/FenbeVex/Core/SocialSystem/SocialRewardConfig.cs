/*
 * Serializable Unity config data for social invite rewards: a list of install-count tiers, each
 * with the rewards it grants. According to the tooltips, a reward names one resource and fills
 * only the field that matches its kind: an amount for diamonds, a clothes config or a home item
 * config.
 */
using System;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.Core.SocialSystem
{
	public class SocialRewardConfig : LanveTor
	{
		public InviteRewards[] inviteRewards;
	}

	[Serializable]
	public class InviteRewards
	{
		[Tooltip("Number of instalations requared to activate the rewards.")]
		public int requiredInstalls;
		public SocialReward[] socialRewards;
	}

	[Serializable]
	public class SocialReward
	{
		[Tooltip("Resource should be the only one of those: Diamonds, Clothes, Furniture. " +
			"\nFor Diamonds please specify Amount. " +
			"\nFor Clothes - Clothes Config. " +
			"\nFor Furniture - Home Item Config.")]
		public GameResourceConfig resourceConfig;

		[Tooltip("Requared for Furniture reward.")]
		public HomeItemConfig homeItemConfig;

		[Tooltip("Requared for Clothes reward.")]
		public ClothesConfig clothesConfig;

		[Tooltip("Requared for Diamonds reward.")]
		public int amount;
	}
}
