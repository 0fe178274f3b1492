/*
 * Places gameObject1 at gameObject2's world position plus the offset and sets gameObject1's local
 * rotation from Euler angles. For example, a target at (2, 0, 0) with an offset of (0, 1, 0) gives
 * (2, 1, 0).
 */
using UnityEngine;
using NodeCanvas.Framework;
using FenbeVex.Game.Characters;

namespace FenbeVex.StateMachines
{
	public class MoveGameObjectPositionAction : GameAction
	{
		public BBParameter<Vector3> offset;
		public BBParameter<Vector3> rotation;
		[BlackboardOnly]
		public BBParameter<GameObject> gameObject1;
		[BlackboardOnly]
		public BBParameter<GameObject> gameObject2;

		protected override string info { get { return "Move " + gameObject1 + " to " + gameObject2; } }

		protected override void OnExecute()
		{
			gameObject1.value.transform.position = gameObject2.value.transform.position + offset.value;
			gameObject1.value.transform.localRotation = Quaternion.Euler (rotation.value);
			EndAction(true);
		}
	}
}
