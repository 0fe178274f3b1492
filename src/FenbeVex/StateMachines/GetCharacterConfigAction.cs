/*
 * Looks up a character config by the id held in the blackboard and writes it to a blackboard
 * variable. Whatever the lookup returns is stored unchecked.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class GetCharacterConfigAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<string> characterId;

		[BlackboardOnly]
		public BBParameter<CharacterConfig> saveCharacterConfigAs;

		[Inject]
		ICharacterCollectionConfig characterConfigCollection;

		protected override string info { get { return "Save character config as " + saveCharacterConfigAs + " from " + characterId; } }

		protected override void OnExecute()
		{
			saveCharacterConfigAs.value = characterConfigCollection.GetCharacterConfig (characterId.value);
			EndAction (true);
		}
	}
}
