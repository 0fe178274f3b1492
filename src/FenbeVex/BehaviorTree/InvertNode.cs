/*
 * Decorator that waits waitTime seconds, runs its single child and reports the opposite result as
 * its own state.
 */
using System.Collections;
using NodeEditorFramework;
using UnityEngine;
using FenbeVex.Utilities;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Inver/Inver Node")]
	public class InvertNode : BehaviorNode
	{
		[SerializeField]
		float waitTime;

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			// Wait some seconds
			yield return new WaitForSeconds(waitTime);

			if (OutputNodes.Count == 1)
			{
				// Only Succeded and Failed are mapped; any other state the child reports is
				// dropped and completeEvent is not raised for it.
				OutputNodes[0].Run(
					state =>
					{
						// Invert output state
						if (state == BehaviorState.Succeded)
						{
							State = BehaviorState.Failed;
							completeEvent.Dispatch(State);
						}
						else if (state == BehaviorState.Failed)
						{
							State = BehaviorState.Succeded;
							completeEvent.Dispatch(State);
						}
					}
				);
			}
			else
			{
				// Raised after the wait when the node has no output or more than one.
				throw new System.Exception("Decorator nodes should only have one output");
			}
		}
	}
}
