/*
 * The main romance config asset. Inspector headers group its locations, characters, date point
 * limits, reward transactions, timers, pre-date, trait, temptation, leaderboard, VFX, relationship
 * upgrade, dialog option, popup, errand, crisis and revive settings. Code that reads the asset
 * takes its values as they are saved; nothing here validates them.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	/// <summary>
	///     Primary romance config asset.
	/// </summary>
	public class RomanceConfig : LanveTor
	{
		public RomanceLocation[] romanceLocations;
		public RomanceCharacter[] romanceCharacters;

		[Header("Date Points")]
		public int requiredPointsToCompleteADate;
		public int maxDatePoints;

		[Header("Rewards")]
		public GameResourceTransaction[] dateCompleteTransaction;
		public GameResourceTransaction[] dateFailTransaction;

		[Header("Timers")]
		public int dateCooldownTime;
		public int breakupCooldownTime;
		public int crisisTime;
		public int dateTime;
		public int preDateTime;
		public int cheatCallTime;
		public int angryCooldownTime;
		public int[] triggerDateTimes;
		[Tooltip("amount of diamonds that it costs to replay the date")]
		public int replayCost;

		[Header("Pre-date")]
		public int optionalTaskPoints;

		[Header("Traits")]
		public TraitPoints[] traitPoints;

		[Header("Temptation")]
		public int temptationCheatingPauseTime;
		public int[] temptationPoints;
		public int maxTemptationPoints;
		[Tooltip("The milestone that activates the temptation")]
		public int temptationMilestone;
		[Range(0f, 1f)]
		public float temptationInitDateProgress;

		[Header("Leaderboard")]
		[Range(-100, 100)]
		public int leaderboardPointsOffset;

		[Header("VFX")]
		public Sprite happyIcon;
		public Sprite sadIcon;
		public Sprite traitIcon;

		[Header("Upgrade Relationships")]
		public int[] relationshipSlotUpgradeCost;

		[Header("Dialog Options")]
		public RomanceDialogOptionConfig[] dialogOptions;

		[Header("Messages")]
		public string gateFailedMessage;

		[Header("Popup Configs")]
		public StandartPopupConfig jealousyPopupConfig;
		public StandartPopupConfig uniqueFurnitureConfig;

		[Header("Other")]
		[Range(0f, 1f)]
		public float characterShowUpChance;
		public int reminderThreshold;

		[Header("Errand System")]
		public Sprite errandUnlockIcon;
		public string errandUnlockTextShort;
		public string errandUnlockTextLong;

		[Header("Crisis")]
		public int crisisPoints;

		[Header("Revive")]
		public GameResourceTransaction reviveTransaction;
		public GameResourceTransaction reviveToLowerMilestoneTransaction;

		/// <summary>
		/// The initializers 10 and 8 only apply until the asset is saved. Any value serialized in
		/// the asset replaces them.
		/// </summary>
		public int maxTraitPoints = 10;
		public int firstInitTraitPoints = 8;
	}

	/// <summary>
	/// A serializable entry that ties one dialog option to its unlock sprite and a point value. The
	/// config keeps an array of these under Dialog Options.
	/// </summary>
	[Serializable]
	public class RomanceDialogOptionConfig
	{
		public RomanceDialogOption dialogOption;
		public Sprite unlockSprite;
		public int points;
	}
}
