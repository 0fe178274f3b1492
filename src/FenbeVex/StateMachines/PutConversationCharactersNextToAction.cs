/*
 * Moves a character next to another character's cached GameObject, at that object's position plus
 * an offset, and sets its rotation. With fast set, it uses an immediate move and ends at once.
 * Otherwise it waits for the task's Run callback.
 */
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class PutConversationCharactersNextToAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character;
		[BlackboardOnly]
		public BBParameter<CharacterConfig> characterOfInterest;
		public BBParameter<Vector3> rotation;
		public BBParameter<Vector3> offset;
		public bool fast;

		[Inject]
		readonly IMoveCharacterTask moveCharacterTask;
		[Inject]
		readonly GlobalViewModel globalViewModel;

		protected override string info { get { return "Put " + character + " next to " + characterOfInterest; } }

		protected override void OnExecute()
		{
			// The returned object is dereferenced below, so the character of interest must resolve
			// to a GameObject.
			GameObject characterOfInterestObject = globalViewModel.quests.cachedCharacters.GetCharacterObject (characterOfInterest.value);

			var newPos = characterOfInterestObject.transform.position + offset.value;
			// Only this character id gets an extra -22 on x. For example, a target at (10, 0, 0)
			// with an offset of (5, 0, 0) gives (-7, 0, 0).
			if (characterOfInterest.value.id == "CharacterData_RomanceYogaguy") {
				newPos += new Vector3 (-22, 0, 0);
			}
			moveCharacterTask.Character = character.value;
			moveCharacterTask.Position = newPos;
			moveCharacterTask.Rotation = rotation.value;

			// The fast path ends right after MoveCharacterFast returns. The slow path ends from
			// Run's callback.
			if (fast) {
				moveCharacterTask.MoveCharacterFast ();
				EndAction (true);
			} else {
				moveCharacterTask.Run (()=>{EndAction(true);});
			}
		}
	}
}
