/*
 * Player state for locations: which are opened and purchased, the stored lock state and visibility
 * per location id, and the current and quest-driven location ids. The opened, purchased and quest
 * location fields go to JSON, while the plain current location id does not. GetLocationState turns
 * a stored entry into what the game shows, deriving ToBuy and localizing messages.
 * ChangeLocationState raises OnLocationStateChanged when that shown state changes.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.LocationSystem
{
	public class LocationModel : ICloneable<LocationModel>, Injectable, IModel
	{
		[Inject]
		private GameConfig gameConfig;

		/// <summary>
		/// Not serialized, so after loading it stays null until set, either directly or through
		/// QuestCurrentLocationId.
		/// </summary>
		[JsonIgnore]
		private string currentLocationId;
		
		[JsonProperty]
		private string questCurrentLocationId;

		[JsonProperty]
		private HashSet<string> openedLocations = new HashSet<string>();
		
		[JsonProperty]
		private List<string> purchasedLocations = new List<string>();

		public LocationModel()
		{
			locationState = new Dictionary<string, LocationStateWithMsg>();
		}
		
		[JsonIgnore]
		public string CurrentLocationId { 
			get { return currentLocationId; }
			set { currentLocationId = value; }
		}
		
		[JsonIgnore]
		public string QuestCurrentLocationId
		{
			get { return questCurrentLocationId; }
			// Setting the quest location also moves the current location, while setting
			// CurrentLocationId leaves the quest location alone.
			set
			{
				questCurrentLocationId = value;
				currentLocationId = value;
			}
		}

		public Dictionary<string, LocationStateWithMsg> locationState { get; private set; }

		public event Action<string,LocationStateWithMsg> OnLocationStateChanged;

		public void PurchaseLocation(string id)
		{
			if (LocationPurchased(id))
				return;

			purchasedLocations.Add(id);
		}

		public bool LocationPurchased(string id)
		{
			return purchasedLocations.Contains(id);
		}

		public bool LocationOpened(string id)
		{
			return openedLocations.Contains(id);
		}

		public bool LocationUnlocked(string locationId)
		{
			LocationStateWithMsg locationStateWithMsg;
			bool hasValue = locationState.TryGetValue(locationId, out locationStateWithMsg);
			if (!hasValue)
				return false;
			
			return locationStateWithMsg.state == LocationState.Unlocked;
		}

		public void OpenLocation(string id)
		{
			if (LocationOpened(id))
				return;

			openedLocations.Add(id);
		}

		/// <summary>
		/// Clears the opened flag and the stored state, but any purchase record stays.
		/// </summary>
		public void RemoveLocation(string id)
		{
			if(openedLocations.Contains(id))
				openedLocations.Remove(id);
			if(locationState.ContainsKey(id))
				locationState.Remove(id);
		}

		/// <summary>
		/// A missing entry reads as Locked and shown. A stored Unlocked entry becomes ToBuy when
		/// the config has required resources and no purchase is recorded. Any other stored state is
		/// copied, and its message goes through the localization manager, so the model keeps keys
		/// while callers get text.
		/// </summary>
		public LocationStateWithMsg GetLocationState(LocationConfig location)
		{
			LocationStateWithMsg locationStateFromModel;
			LocationStateWithMsg result = new LocationStateWithMsg();
			if (!locationState.TryGetValue(location.id, out locationStateFromModel))
			{
				result.state = LocationState.Locked;
				result.visibilityState = LocationVisibilityState.Show;
			}
			else if (locationStateFromModel.state == LocationState.Unlocked)
			{
				// check if the location requires a purchase
				if (location == null)
				{
					throw new Exception("Could not find location config for id " + location.id);
				}
				
				if (location.requiredResources != null && location.requiredResources.Length > 0 && !LocationPurchased(location.id))
				{
					result.state = LocationState.ToBuy;
					result.visibilityState = locationStateFromModel.visibilityState;
				}
				else
				{
					result.state = locationStateFromModel.state;
					result.visibilityState = locationStateFromModel.visibilityState;
				}
			}
			else
			{
				result.state = locationStateFromModel.state;
				result.visibilityState = locationStateFromModel.visibilityState;
				// localization
				result.message = this.Resolve<ILocalizationManager>().Get(locationStateFromModel.message);
			}
			
			return result;
		}
		
		public void ChangeLocationState(LocationConfig location, LocationState state, LocationVisibilityState visibilityState, string msg = "")
		{
			// The previous state is the derived one, so an Unlocked but unpaid location counts as
			// ToBuy here. Storing Unlocked for it again changes ToBuy to Unlocked and raises the
			// event, while storing the same Locked state twice raises nothing.
			LocationState statePrev = GetLocationState(location).state;
			locationState[location.id] = new LocationStateWithMsg()
			{
				state = state,
				visibilityState = visibilityState,
				message = msg
			};
			
			if(statePrev != state)
				OnLocationStateChanged.Dispatch(location.id, locationState[location.id]);
		}

		/// <summary>
		/// The copy gets new collections for the opened and purchased ids, the quest location id,
		/// and the dictionary returned by CloneDictionary.
		/// </summary>
		public LocationModel Clone()
		{
			LocationModel model = new LocationModel();
			model.openedLocations = new HashSet<string>(openedLocations);
			model.purchasedLocations = new List<string>(purchasedLocations);
			model.questCurrentLocationId = questCurrentLocationId;
			model.locationState = locationState.CloneDictionary();
			return model;
		}
		
		/// <summary>
		/// True when the current location id is the id of a room in the configured player house.
		/// </summary>
		public bool IsAtHome()
		{
			return gameConfig.playerHouse.rooms.Contains(room => room.id == this.CurrentLocationId);
		}
	}
}
