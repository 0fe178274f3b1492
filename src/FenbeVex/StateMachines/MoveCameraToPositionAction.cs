/*
 * Moves the camera toward a blackboard GameObject. Only the x of its world position is passed to
 * the camera manager, so y and z are ignored. The action ends without waiting.
 */
using FenbeVex.IoC;
using FenbeVex.SceneSystem;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class MoveCameraToPositionAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<GameObject> gameObject;

		[Inject]
		ICameraManager cameraManager;

		protected override string info {get {return "Move camera to " + gameObject; } }

		protected override void OnExecute() 
		{
			cameraManager.MoveCameraTo(gameObject.value.transform.position.x);
			EndAction(true);
		}
	}
}
