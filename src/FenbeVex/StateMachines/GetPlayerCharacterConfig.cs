/*
 * Writes the PlayerCharacterConfig of the injected character collection config to a blackboard
 * variable and ends with success.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class GetPlayerCharacterConfig : GameAction
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> savePlayerConfigAs;

		[Inject]
		ICharacterCollectionConfig characterCollectionConfig;

		protected override string info { get { return "Save player config as " + savePlayerConfigAs; } }

		protected override void OnExecute()
		{
			savePlayerConfigAs.value = characterCollectionConfig.PlayerCharacterConfig;
			EndAction (true);
		}
	}
}
