/*
 * Holds per-user profile state: names, email, notification preference, romantic interest, player
 * name, start and empty-energy timestamps, and per-character states. Events fire when the
 * notification mode, romantic interest, player name, energy timestamp or a character state is
 * changed through its member. A character with no stored entry reads as Unlocked. Clone builds a
 * fresh instance and copies the fields into it, copying the character dictionary through
 * CloneUtils. Because the clone is a new instance, it starts with no event subscribers.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using FenbeVex.Game.Characters;
using FenbeVex.RelationshipSystem;
using System.Collections.Generic;

namespace FenbeVex.UserSystem
{
	public class UserDataModel : ICloneable<UserDataModel>, Injectable, IModel
	{
		public event Action OnRomanticInterestSelected;
		public event Action<bool> OnNotificationModeChanged;
		public event Action OnPlayerNameSelected;
		public string firstName;
		public string lastName;
		public string email;
		private bool isFirstStart;
		/// <summary>
		/// Json.NET serializes this private field, while the NotificationsEnabled wrapper is
		/// ignored. The stored value therefore round-trips without raising the change event.
		/// </summary>
		[JsonProperty]
		private bool notificationsEnabled = true;
		public int lastEmptyEnergyAt;

		public Dictionary<string, CharacterStateWithMsg> characterStates { get; private set; }

		[JsonIgnore]
		public bool NotificationsEnabled
		{
			get => notificationsEnabled;
			// The event fires on every assignment, even when the value is unchanged; the same
			// holds for RomanticInterest and PlayerName.
			set { notificationsEnabled = value; OnNotificationModeChanged.Dispatch(value); }
		}

		private RomanticInterest romanticInterest;
		public RomanticInterest RomanticInterest
		{
			get
			{
				return romanticInterest;
			}
			set
			{
				romanticInterest = value;
				OnRomanticInterestSelected.Dispatch();
			}
		}
		private string playerName;
		public string PlayerName
		{
			get
			{
				return playerName;
			}
			set
			{
				playerName = value;
				OnPlayerNameSelected.Dispatch();
			}
		}

		public event Action<string, CharacterStateWithMsg> OnCharacterStateChanged;
		public event Action OnLastEmptyEnergyAtChanged;
		public int lastTimeStartedAt = -1;

		public UserDataModel()
		{
			characterStates = new Dictionary<string, CharacterStateWithMsg>();
		}

		public void SetLastEmptyEnergyAt(int value)
		{
			lastEmptyEnergyAt = value;
			DispatchOnEnergyChanged();
		}

		public void DispatchOnEnergyChanged()
		{
			OnLastEmptyEnergyAtChanged.Dispatch();
		}

		public CharacterStateWithMsg GetCharacterState(string id)
		{
			if (characterStates.TryGetValue(id, out var state))
			{
				return state;
			}
			// The default Unlocked state is returned without being stored, so changing the
			// returned object affects nothing.
			return new CharacterStateWithMsg { state = CharacterState.Unlocked };
		}
		public void ChangeCharacterState(string id, CharacterState state, string msg = "", string evtId = "", bool showPopup = true)
		{
			// The previous state comes from GetCharacterState, so an unknown id counts as
			// Unlocked, and setting it to Unlocked stores an entry without raising the event. The
			// event fires only when showPopup is set and the state itself differs; a change of
			// message or event id alone does not raise it.
			var prevState = GetCharacterState(id).state;
			characterStates[id] = new CharacterStateWithMsg { state = state, message = msg, eventId = evtId };

			if (showPopup && prevState != state)
			{
				OnCharacterStateChanged.Dispatch(id, characterStates[id]);
			}
		}
		[JsonIgnore]
		public bool IsFirstStart
		{
			get
			{
				// Once true, the flag stays true for the life of the instance. While it is false,
				// it is re-derived from lastTimeStartedAt, which defaults to -1, so a model whose
				// start time was never set to a positive value reads as a first start.
				if (!isFirstStart)
				{
					isFirstStart = this.lastTimeStartedAt <= 0;
				}
				return isFirstStart;
			}
		}

		public void SetStartedAt(int timestamp)
		{
			this.lastTimeStartedAt = timestamp;
		}

		public UserDataModel Clone()
		{
			UserDataModel result = new UserDataModel();
			result.firstName = firstName;
			result.lastName = lastName;
			result.email = email;
			result.lastTimeStartedAt = lastTimeStartedAt;
			result.lastEmptyEnergyAt = lastEmptyEnergyAt;
			result.characterStates = CloneUtils.CloneDictionary(this.characterStates);
			result.notificationsEnabled = notificationsEnabled;
			result.romanticInterest = romanticInterest;
			result.playerName = playerName;
			return result;
		}
	}
}
