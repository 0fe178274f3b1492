/*
 * Upgrades a JSON save state from version 3 to 4 by locking the Woods interior and exterior
 * locations if the interior is unlocked. Migrate passes through a null state or one at another
 * version. Otherwise it applies LockWoodsInteriorMigration, sets version 4 and serializes the
 * state again.
 */
using System.Linq;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Core.Migration;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.ResourcesEngine;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.FenbeVex.Core.Migration.MigrationTasks
{
	public class MigrationTask03 : IMigrationTask, Injectable
	{
		public int OldVersion { get { return 3; } }

		[Inject]
		private IResourceManager resManager;

		public string Migrate(string oldState)
		{
			var globalModel = JsonConvert.DeserializeObject<GlobalModel>(oldState);

			if (globalModel == null || globalModel.stateVersion != OldVersion)
			{
				return oldState;
			}

			LockWoodsInteriorMigration(ref globalModel);

			globalModel.stateVersion = OldVersion + 1;
			return JsonConvert.SerializeObject(globalModel);
		}

		private void LockWoodsInteriorMigration(ref GlobalModel state)
		{
			var unlockedLocations = state.locationsModel.locationState
				.Where(x => x.Value.state == LocationState.Unlocked)
				.Select(x => x.Key).ToList();

			// Only an unlocked interior triggers the lock. A locked or absent one leaves both
			// locations as they are.
			if (unlockedLocations.Contains("Woods_Int"))
			{
				// The current quest location moves off the interior before it is locked, so the
				// state never points at a locked location.
				if (state.locationsModel.QuestCurrentLocationId == "Woods_Int")
				{
					state.locationsModel.QuestCurrentLocationId = "WisteriaLaneCDS_Player_Int_EntryLivingRoom";
				}
				
				state.locationsModel.locationState["Woods_Int"].state = LocationState.Locked;
				state.locationsModel.locationState["Woods_Int"].message = "Locked by MigrationTask03";
				
				// The indexer throws KeyNotFoundException if the state holds no Woods_Ext entry.
				state.locationsModel.locationState["Woods_Ext"].state = LocationState.Locked;
				state.locationsModel.locationState["Woods_Ext"].message = "Locked by MigrationTask03";
			}
		}
	}
}
