/*
 * Sets up the injected instantiate task with a character config and the spawn parent's Transform,
 * then runs it. On completion it stores the new view's Transform in the blackboard and ends.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class InstantiateCharacterAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character;
		[BlackboardOnly]
		public BBParameter<GameObject> spawnParent;
		[BlackboardOnly]
		public BBParameter<Transform> saveCharacterTransformAs;

		[Inject]
		IInstantiateCharacterTask instantiateCharacterTask;

		protected override string info { get { return "Instantiate " + character + " at " + spawnParent + " as " + saveCharacterTransformAs; } }

		protected override void OnExecute()
		{
			instantiateCharacterTask.Character = character.value;
			// spawnParent must hold a GameObject, because .transform is read from it.
			instantiateCharacterTask.SpawnParent = spawnParent.value.transform;
			instantiateCharacterTask.Run (()=>{
				// Read inside the callback, after the task reports completion, so CharacterView
				// refers to the finished instance.
				saveCharacterTransformAs.value = instantiateCharacterTask.CharacterView.MyTransform;
				EndAction(true);
			});
		}
	}
}
