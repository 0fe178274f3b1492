/*
 * Holds what the gesture tab shows: the characters, the slot states, one list of offered gestures
 * per slot and the selected character id. Characters and slots are write-only properties, read
 * back through getter methods.
 */
using System.Collections.Generic;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.RomanceSystem;
using FenbeVex.RomanceSystem.Configs;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    public class RomanceGestureTabViewData
	{
		public RomanceGestureTabViewData()
		{
		
		}

		public IList<RelationshipCharacterViewData> Characters { private get; set; }
		public IList<RomanceGestureSlotData> GestureSlots { private get; set; }
		/// <summary>
		/// Indexed in step with the slots: entry i holds the gestures offered for slot i.
		/// </summary>
		public IList<IList<RomanceLeaderboardGestureConfig>> Gestures { get; set; }
		public string SelectedCharacterId { get; set; }

		public IList<RelationshipCharacterViewData> GetCharacters()
		{
			return Characters;
		}

		public IList<RomanceGestureSlotData> GetGestureSlots()
		{
			return GestureSlots;
		}

		/// <summary>
		/// Indexes straight into the list, so an index outside it throws.
		/// </summary>
		public RomanceGestureSlotData GetGestureSlotByIndex(int index)
		{
			return GetGestureSlots()[index];
		}

		public IList<IList<RomanceLeaderboardGestureConfig>> GetGesture()
		{
			return Gestures;
		}

		public IList<RomanceLeaderboardGestureConfig> GetGestureByIndex(int index)
		{
			return Gestures[index];
		}
	}
}
