/*
 * Sets a blackboard CharacterConfig variable to null and ends with success.
 */
using NodeCanvas.Framework;
using FenbeVex.IoC;
using FenbeVex.Configs;
using FenbeVex.StateMachines;
using FenbeVex.SceneSystem;

namespace FenbeVex.StateMachines
{
	public class SetCharacterToNullAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> saveCharacterAs;

		protected override string info { get { return "Save character as null " + saveCharacterAs; } }

		protected override void OnExecute()
		{
			saveCharacterAs.value = null;
			EndAction(true);
		}
	}
}
