/*
 * Upgrades a JSON save state from version 2 to 3. Migrate parses the state and returns it
 * untouched if it is null or at another version. Otherwise MigrateLocationStates raises the
 * player-image resource to the highest level-up reward level that changes an already unlocked
 * location. Migrate then bumps the version and serializes the state again. MigrationTask05 also
 * calls MigrateLocationStates directly.
 */
using System.Collections.Generic;
using System.Linq;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Core.Migration;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.ResourcesEngine;
using Newtonsoft.Json;

namespace Assets.FenbeVex.Core.Migration.MigrationTasks
{
	public class MigrationTask02 : IMigrationTask, Injectable
	{
		public int OldVersion { get { return 2; } }

		[Inject]
		private IResourceManager resManager;

		public string Migrate(string oldState)
		{
			var globalModel = JsonConvert.DeserializeObject<GlobalModel>(oldState);

			if (globalModel == null || globalModel.stateVersion != OldVersion)
			{
				return oldState;
			}

			MigrateLocationStates(ref globalModel);

			globalModel.stateVersion = OldVersion + 1;
			return JsonConvert.SerializeObject(globalModel);
		}

		public void MigrateLocationStates(ref GlobalModel state)
		{
			var gameConfig = resManager.Load<GameConfig>("Data/GameConfig");
			// A HashSet gives constant-time lookups in the Where filter below.
			var unlockedLocations = new HashSet<string>(
				state.locationsModel.locationState
				.Where(x => x.Value.state == LocationState.Unlocked)
				.Select(x => x.Key));
			// Maps each location named in a reward's state changes to that reward's level. Both
			// ToDictionary calls throw on a repeated key, so a location may appear only once
			// across all rewards. Example: level 3 changes A and level 5 changes B, with A and B
			// unlocked, gives {A:3, B:5}.
			var levelToLocationMap = gameConfig.playerImageLevelUpRewards
				.SelectMany(x => x.locationStateChanges
					.Select(y => y.config.name)
					.ToDictionary(y => y, y => x.level))
				.Where(x => unlockedLocations.Contains(x.Key))
				.ToDictionary(x => x.Key, x => x.Value);

			// Returning here keeps Max from throwing on an empty map.
			if (levelToLocationMap.Count == 0)
			{
				return;
			}

			var maxPictureLevel = levelToLocationMap.Max(x => x.Value);
			var userLevel = state.gameResources.GetCurrentValue((int)GameResourceEnum.PlayerImage);
			// The level only ever rises. With a map maximum of 5, level 4 becomes 5 and level 7
			// stays 7.
			state.gameResources.SetValue((int)GameResourceEnum.PlayerImage, System.Math.Max(maxPictureLevel, userLevel));
		}
	}
}
