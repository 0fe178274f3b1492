/*
 * Holds the mutable romance save state for one character: timestamps, date and milestone states,
 * mood, point counters, and the nested pre-date and date data. Clone builds a new instance so a
 * caller can change one copy without editing the other. Value fields are assigned directly, the
 * traits dictionary is rebuilt, and the two nested objects are copied through their own Clone
 * methods.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.RomanceSystem
{
	/// <summary>
	/// Max format versions:
	/// 1 - Base
	/// 2 - Added dateTimeWasOver flag for blick time issue fix.
	/// </summary>
	public class RomanceCharacterData : ICloneable<RomanceCharacterData>
	{
		public string dateId;
		public int triggerDateTimestamp;
		public int breakupTimestamp;
		public int crisisTimestamp;
		public int cheatCallTimestamp;
		public int angryCooldownTimestamp;
		public RomanceDateState dateState;
		public RomanceMilestoneState milestoneState;
		public RomanceMood mood;
		public int breakupPoints;
		public bool dateTimeWasOver;
		public int breakupCounter;
		/// <summary>
		/// Starts as an empty dictionary rather than null, so a fresh instance can be cloned and
		/// read without setup.
		/// </summary>
		public Dictionary<string, int> traits = new Dictionary<string, int>();

		public int milestoneLevel;
		public int previousMilestonePoints;
		public int milestonePoints;

		public int previousCrisisPoints;
		public int crisisPoints;

		public PredateData predateData = new PredateData();
		public RomanceDateData dateData = new RomanceDateData();
		public int anniversaryCouner;
		public int nextLevelRelationshipPoints;

		/// <summary>
		/// Copies every field declared here, so a field added later must also be copied here or the
		/// clone loses it.
		/// </summary>
		public RomanceCharacterData Clone()
		{
			RomanceCharacterData result = new RomanceCharacterData();
			result.dateId = dateId;
			result.triggerDateTimestamp = triggerDateTimestamp;
			result.dateState = dateState;
			result.mood = mood;
			result.breakupTimestamp = breakupTimestamp;
			result.crisisTimestamp = crisisTimestamp;
			result.cheatCallTimestamp = cheatCallTimestamp;
			result.angryCooldownTimestamp = angryCooldownTimestamp;
			result.breakupPoints = breakupPoints;
			result.dateTimeWasOver = dateTimeWasOver;
			result.breakupCounter = breakupCounter;
			result.milestoneLevel = milestoneLevel;
			result.milestonePoints = milestonePoints;
			result.previousMilestonePoints = previousMilestonePoints;
			result.milestoneState = milestoneState;
			result.previousCrisisPoints = previousCrisisPoints;
			result.crisisPoints = crisisPoints;
			result.anniversaryCouner = anniversaryCouner;
			result.nextLevelRelationshipPoints = nextLevelRelationshipPoints;
			// The clone gets a new dictionary with the same pairs, so adding or changing a trait
			// on one side leaves the other alone. The constructor throws if traits is null.
			result.traits = new Dictionary<string, int>(traits);
			// Both nested objects must be non-null at this point, or Clone throws before it
			// returns.
			result.predateData = predateData.Clone();
			result.dateData = dateData.Clone();
			return result;
		}
	}
}
