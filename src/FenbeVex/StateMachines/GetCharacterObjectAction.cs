/*
 * Writes a character's GameObject to the blackboard. For the player it takes the default character
 * view's GameObject. For any other character it asks the cached characters in the global view
 * model. character.value must not be null, because isPlayer is read from it.
 */
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class GetCharacterObjectAction : GameAction
	{
		public BBParameter<CharacterConfig> character;
		[BlackboardOnly]
		public BBParameter<GameObject> saveCharacterObjectAs;

		[Inject]
		DefaultCharacterManager defaultCharacterManager;
		[Inject]
		GlobalViewModel globalViewModel;

		protected override string info { get { return "Save " + character + " transform as " + saveCharacterObjectAs; } }

		protected override void OnExecute()
		{
			if (character.value.isPlayer)
			{
				// DefaultCharacterView is cast to Component to reach its GameObject. The cast
				// throws InvalidCastException if the view is not a Component.
				saveCharacterObjectAs.value = ((Component)defaultCharacterManager.DefaultCharacterView).gameObject;
			}
			else
			{
				saveCharacterObjectAs.value = globalViewModel.quests.cachedCharacters.GetCharacterObject (character.value);
			}

			EndAction (true);
		}
	}
}
