/*
 * Stores per-character romance progress: a state, two timestamps, breakup history, two flags and
 * date conversations keyed by int. Private fields carry JsonProperty and the public wrappers carry
 * JsonIgnore, so each value is written to JSON once under its field name. The two lookups scan the
 * conversation dictionary and return -1 when nothing matches. Clone copies every field into a new
 * instance.
 */
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.RelationshipSystem;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Configs;
using Newtonsoft.Json;

namespace FenbeVex.Game.Characters
{
	public class CharacterModel : ICloneable<CharacterModel>
	{
		[JsonProperty] private CharacterRomanceState romanceState;
		[JsonProperty] private int romanceCooldownTimeStamp;
		[JsonProperty] private int romanceWaitTimeStamp;
		[JsonProperty] private bool isLevelUpHappened;
		[JsonProperty] private bool isRomanceScandalActive;
		[JsonProperty] private int romanceBreakupCount;
		[JsonProperty] private int relationshipPointsAtLastBreakup;
		[JsonProperty] private int relationshipLevelAtLastBreakup;
		
		/// <summary>
		/// Initialized inline so that a new model, or one read from JSON lacking this key, starts
		/// with an empty dictionary rather than null.
		/// </summary>
		[JsonProperty] private Dictionary<int,RomanceDateConversationModel> romanceDateConversationModels = new Dictionary<int, RomanceDateConversationModel>();

		[JsonIgnore]
		public CharacterRomanceState RomanceState
		{
			get => romanceState;
			set => romanceState = value;
		}

		[JsonIgnore]
		public int RomanceCooldownTimeStamp
		{
			get => romanceCooldownTimeStamp;
			set => romanceCooldownTimeStamp = value;
		}

		[JsonIgnore]
		public int RomanceWaitTimeStamp
		{
			get => romanceWaitTimeStamp;
			set => romanceWaitTimeStamp = value;
		}

		[JsonIgnore]
		public Dictionary<int, RomanceDateConversationModel> RomanceDateConversationModels
		{
			get => romanceDateConversationModels;
			set => romanceDateConversationModels = value;
		}

		[JsonIgnore]
		public bool IsLevelUpHappened
		{
			get => isLevelUpHappened;
			set => isLevelUpHappened = value;
		}

		[JsonIgnore]
		public bool IsRomanceScandalActive
		{
			get => isRomanceScandalActive;
			set => isRomanceScandalActive = value;
		}

		[JsonIgnore]
		public int RomanceBreakupCount
		{
			get => romanceBreakupCount;
			set => romanceBreakupCount = value;
		}

		[JsonIgnore]
		public int RelationshipPointsAtLastBreakup
		{
			get => relationshipPointsAtLastBreakup;
			set => relationshipPointsAtLastBreakup = value;
		}

		[JsonIgnore]
		public int RelationshipLevelAtLastBreakup
		{
			get => relationshipLevelAtLastBreakup;
			set => relationshipLevelAtLastBreakup = value;
		}
		
		/// <summary>
		/// Returns the key of the first entry whose value compares == to the given model, or -1
		/// when none does, scanning every entry in the worst case.
		/// </summary>
		public int GetRomanceDateConversationId(RomanceDateConversationModel romanceDateConversationModel)
		{
			foreach (var keyValuePair in romanceDateConversationModels)
			{
				if (romanceDateConversationModel == keyValuePair.Value)
				{
					return keyValuePair.Key;
				}
			}

			return -1;
		}

		/// <summary>
		/// When several conversations share the state, which key comes back depends on dictionary
		/// enumeration order, not on key size.
		/// </summary>
		public int GetRomanceDateConversationIdInSate(RomanceDateConversationState state)
		{
			foreach (var keyValuePair in romanceDateConversationModels)
			{
				var value = keyValuePair.Value;
				if (value.romanceDateConversationState == state)
				{
					return keyValuePair.Key;
				}
			}

			return -1;
		}

		public CharacterModel Clone()
		{
			var cloned = new CharacterModel();
			
			cloned.romanceState = romanceState;
			cloned.romanceCooldownTimeStamp = romanceCooldownTimeStamp;
			cloned.romanceWaitTimeStamp = romanceWaitTimeStamp;
			// The conversation dictionary goes through CloneDictionary; the remaining fields are
			// assigned directly.
			cloned.romanceDateConversationModels = romanceDateConversationModels.CloneDictionary();
			cloned.isLevelUpHappened = isLevelUpHappened;
			cloned.isRomanceScandalActive = isRomanceScandalActive;
			cloned.romanceBreakupCount = romanceBreakupCount;
			cloned.relationshipLevelAtLastBreakup = relationshipLevelAtLastBreakup;
			cloned.relationshipPointsAtLastBreakup = relationshipPointsAtLastBreakup;

			return cloned;
		}
	}
}
