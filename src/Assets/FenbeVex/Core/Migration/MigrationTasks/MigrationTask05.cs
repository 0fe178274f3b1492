using System.Linq;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Core.Migration;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Models;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.FenbeVex.Core.Migration.MigrationTasks
{
    using global::FenbeVex.Utilities;

	/// <summary>
	/// Runs the version 2 level fix again, then rebalances relationship points for non-romance
	/// characters.
	/// </summary>
	public class MigrationTask05 : IMigrationTask, Injectable
	{
		public int OldVersion { get { return 5; } }

		[Inject]
		private IResourceManager resManager;

		[Inject]
		private IContainer container;

		[Inject]
		private Config config;

		public string Migrate(string oldState)
		{
			var task02 = new MigrationTask02();
			container.Inject(task02);

			// The state is parsed without a null or version check, so this task never returns
			// early and always writes version 6. Task02's level fix is run on it directly, as its
			// Migrate passes any state not at version 2 through untouched.
			GlobalModel globalModel = JsonConvert.DeserializeObject<GlobalModel>(oldState);
			task02.MigrateLocationStates(ref globalModel);

			// /////////////////////////////
			// making balancing changes  //
			// ///////////////////////////
			FixRpBalancingChanges(ref globalModel);

			globalModel.stateVersion = OldVersion + 1;
			return JsonConvert.SerializeObject(globalModel);
		}

		private void FixRpBalancingChanges(ref GlobalModel globalModel)
		{
			// A throwaway config holds the relationship level steps used for the rebalance; index
			// 0 is level 1.
			GameConfig migrationConfig = ScriptableObject.CreateInstance<GameConfig>();
			migrationConfig.relationshipLevelSteps = new int[] {
				60,  // Lvl 1
				125, // Lvl 2
				150, // Lvl 3
				240, // Lvl 4
				300, // Lvl 5
				360, // Lvl 6
				470, // Lvl 7
				840, // Lvl 8
				1100,// Lvl 9
				1200,// Lvl 10
				1400,// Lvl 11
				1600,// Lvl 12
				1800,// Lvl 13
				2000,// Lvl 14
				2200,// Lvl 15
				2200,// Lvl 16
				2200,// Lvl 17
				2200,// Lvl 18
				2200,// Lvl 19
				2300,// Lvl 20
				2300,// Lvl 21
				2300,// Lvl 22
				2300,// Lvl 23
				2300,// Lvl 24
				2300 // Lvl 25
			};
			
			GameResourceModel resourceModel = globalModel.gameResources;
			CharacterConfig[] characterConfigs = config.Characters.characters;
			// Only characters with level-up rewards, point and level resources, and no romance
			// flags are rebalanced.
			characterConfigs = characterConfigs.FindAll(x => x.relationshipLevelUpReward.Length > 0 && x.relationShipPoints != null && x.relationShipLevel != null && !x.IsRomanceCharacter && !x.IsNewRomanceCharacter).ToArray();

			foreach (CharacterConfig config in characterConfigs)
			{
				MigrationTask00 migrationTask = new MigrationTask00();
				migrationTask.Inject();
				
				migrationTask.FixRpBalancingChanges(migrationConfig, this.config.Game, config, resourceModel);
			}
		}
	}
}
