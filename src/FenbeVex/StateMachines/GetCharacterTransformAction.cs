/*
 * Writes a character's Transform to the blackboard. The player's Transform comes from the default
 * character view. Any other character's Transform comes from the GameObject cached in the global
 * view model.
 */
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class GetCharacterTransformAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character;
		[BlackboardOnly]
		public BBParameter<Transform> saveCharacterTransformtAs;

		[Inject]
		DefaultCharacterManager defaultCharacterManager;
		[Inject]
		GlobalViewModel globalViewModel;

		protected override string info { get { return "Save " + character + " transform as " + saveCharacterTransformtAs; } }

		protected override void OnExecute()
		{
			if (character.value.isPlayer)
			{
				saveCharacterTransformtAs.value = ((Component)defaultCharacterManager.DefaultCharacterView).transform;
			}
			else
			{
				// The returned object is dereferenced, so a null result throws here.
				saveCharacterTransformtAs.value = globalViewModel.quests.cachedCharacters.GetCharacterObject (character.value).transform;
			}

			EndAction (true);
		}
	}
}
