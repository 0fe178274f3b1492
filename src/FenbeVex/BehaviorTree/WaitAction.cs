/*
 * Leaf action that waits waitTime seconds and then reports Succeded; it runs no children and has
 * no failure path.
 */
using System.Collections;
using NodeEditorFramework;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Action/Wait Action Node")]
	public class WaitAction : ActionNode
	{
		[SerializeField]
		float waitTime;

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			// Wait some seconds
			yield return new WaitForSeconds(waitTime);

			State = BehaviorState.Succeded;
			completeEvent.Dispatch(State);
		}
	}
}
