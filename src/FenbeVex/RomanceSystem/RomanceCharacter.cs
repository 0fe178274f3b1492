/*
 * Unity-serialized settings for one romance partner. RomanceCharacter groups the partner's
 * character, traits, text keys, milestone and mood configs. The two small pair types beside it
 * serve as entries in romance config arrays.
 */
using System;
using FenbeVex.Configs;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	[Serializable]
	public class TraitPoints
	{
		public TraitInteraction interaction;
		public int points;
	}

	[Serializable]
	public class RomanceCharacter
	{
		public CharacterConfig character;
		public RomanceTraitConfig[] traits;
		public TextAsset textKeys;
		public RomanceCharacterMilestonesConfig milestonesConfig;
		public RomanceCharacterMoodsConfig moodsConfig;
		public RomanceDialogOptionThresholdConfig[] endDateOptionThresholds;
		[Tooltip("when the romance partner is in your house in one of the next sessions")]
		public int partnerAtHomeCooldownTime;
	}

	[Serializable]
	public class RomanceDialogOptionThresholdConfig
	{
		public RomanceDialogOption dialogOption;
		/// <summary>
		/// The inspector slider keeps this threshold between 0 and 1.
		/// </summary>
		[Range(0f, 1f)]
		public float threshold;
	}
}
