/*
 * Demo action that waits waitTime seconds, sets its State to the serialized resultState, logs, and
 * reports that state straight to the callback without running any output node.
 */
using System;
using System.Collections;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Action/Demo Action Node")]
	public class DemoActionNode : ActionNode
	{
		[SerializeField]
		private float waitTime;

		[SerializeField]
		private BehaviorState resultState;

		protected override IEnumerator RunWithDelay(Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(waitTime);
			State = resultState;

			Debug.Log("DemoActionNode");
			completeEvent.Dispatch(resultState);
		}
	}
}
