/*
 * Extends the shared relationship character view data with romance-only display state. This covers
 * date and errand flags and timers, the skip cost, visuals for the current and new mood, crisis
 * and breakup flags, and nested milestone, crisis, revive and trait view data.
 */
using System.Collections.Generic;
using FenbeVex.Game.RelationshipSystem;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	public class RomanceCharacterViewData : BaseRelationshipCharacterViewData
	{
		public bool hasActiveDate;
		public bool hasActiveErrand;
		public bool isCallButtonEnabled;
		public bool isBreakupEnabled;
		public bool isErrandUnlocked;
		public bool isErrandEnabled;

		public int timeSecLeft;
		public int timeSecLeftErrand;

		public int skipAmount;

		public Sprite skipSprite;

		public string moodTitle;
		public Sprite moodSprite;
		public Color moodColor;
		public string newMoodTitle;
		public Sprite newMoodSprite;
		public Color newMoodColor;
		public bool isInCrisis;
		public bool isInBreakup;

		public RomanceCharacterMilestoneViewData milestoneViewData;
		public RomanceCharacterCrisisViewData crisisViewData;
		public RomanceCharacterReviveViewData reviveViewData;

		public IList<RomanceTraitViewData> traits;
	}
}
