/*
 * Moves a character to a spawn object's world position through the injected move task. The action
 * ends when the task's Run callback fires.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class MoveConversationCharactersAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character;
		[BlackboardOnly]
		public BBParameter<GameObject> spawnObject;
		public BBParameter<Vector3> rotation;

		[Inject]
		IMoveCharacterTask moveCharacterTask;

		protected override string info { get { return "Move " + character + " to " + spawnObject; } }

		protected override void OnExecute()
		{
			moveCharacterTask.Character = character.value;
			moveCharacterTask.Position = spawnObject.value.transform.position;
			// When rotation is unset, the player is given (0, -30, 0). A non-player character's
			// Rotation is not assigned, so the task keeps whatever value it already holds.
			if (rotation.isNone)
			{
				if (character.value.isPlayer)
				{
					moveCharacterTask.Rotation = new Vector3 (0, -30, 0);
				}
			} 
			else 
			{
				moveCharacterTask.Rotation = rotation.value;
			}
			
			moveCharacterTask.Run (()=>{
				EndAction(true);
			});
		}
	}
}
