/*
 * Asks the dialog visual utility to fade a character, passing the fade flag and
 * CharacterView.FadeTime. It ends with success right after that call returns.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Utilities;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class HideCharacterAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character;
		public BBParameter<bool> fade;

		[Inject]
		DialogVisualUtility dialogVisualUtility;

		protected override string info { get { return "Hide " + character; } }

		protected override void OnExecute()
		{
			dialogVisualUtility.FadeCharacter (character.value, fade.value, FenbeVex.Game.Characters.CharacterView.FadeTime);

			EndAction (true);
		}
	}
}
