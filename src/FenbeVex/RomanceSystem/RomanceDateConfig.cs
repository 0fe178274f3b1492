/*
 * Date config asset that implements INavigatable through its location and house properties.
 * DatePinWave holds four trait interaction slots for one wave of a date.
 */
using System;
using System.Collections.Generic;
using Assets.FenbeVex.Game.NavigationSystem;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.LocationSystem;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	[Serializable]
	public class DatePinWave
	{
		public TraitInteraction Pin1;
		public TraitInteraction Pin2;
		public TraitInteraction Pin3;
		public TraitInteraction Pin4;
	}

	public class RomanceDateConfig : LanveTor, INavigatable
	{
		public LocationConfig location;
		public HouseConfig inFrontOfHouse;
		public string title;
		public string descriptionForMale;
		public string descriptionForFemale;
		public string dateFailedMessage;
		public RomanceTaskConfig mandatoryTask;
		public RomanceTaskConfig optionalTask;
		public List<string> tags;

		[Header("Date")]
		public TraitPoints[] numberOfTraitsPerWave;
		public DatePinWave[] waves;

		/// <summary>
		/// The id is the asset's Unity object name, so renaming the asset changes the id.
		/// </summary>
		public string id => name;

		/// <summary>
		/// Counts two pins per wave, so 3 waves give 6. RomanceThermometerController shows this
		/// number as the total in its pins text.
		/// </summary>
		public int NumberOfPins => waves.Length * 2;

		public LocationConfig Location => location;
		public HouseConfig InFrontOfHouse => inFrontOfHouse;
		/// <summary>
		/// Builds a new two-item list on every read, with the mandatory task first and the optional
		/// task second. An entry is null when its field is unset, and editing the returned list
		/// does not change the config.
		/// </summary>
		public IList<RomanceTaskConfig> Tasks
		{
			get
			{
				List<RomanceTaskConfig> tasks = new List<RomanceTaskConfig>();
				tasks.Add(mandatoryTask);
				tasks.Add(optionalTask);
				return tasks;
			}
		}
	}
}
