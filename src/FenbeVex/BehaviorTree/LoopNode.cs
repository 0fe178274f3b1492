/*
 * Decorator that starts its single child loopNumber times, waiting waitTime seconds before each
 * start, and shows the count reached in customText. A start does not wait for the previous run to
 * report; the node reports a child's state once the counter has reached loopNumber.
 */
using System.Collections;
using NodeEditorFramework;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Loop/Loop Node")]
	public class LoopNode : BehaviorNode
	{
		[SerializeField]
		int loopNumber;

		[SerializeField]
		float waitTime;

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{	
			if (OutputNodes.Count == 1)
			{
				int loopCouner = 0;
				customText = loopCouner.ToString();

				while (loopCouner < loopNumber)
				{
					// Wait some seconds
					yield return new WaitForSeconds(waitTime);
					loopCouner++;
					customText = loopCouner.ToString();

					OutputNodes[0].Run(
						state =>
						{
							// The lambda shares loopCouner with the loop, so it reads the count at
							// report time; with loopNumber 3, any report arriving after the third
							// start is forwarded.
							if (loopCouner == loopNumber)
							{
								customText = string.Empty;
								State = state;
								completeEvent.Dispatch(State);
							}
						}
					);
				}

				// With loopNumber zero or negative the loop body never runs, so the node succeeds
				// at once without starting the child.
				if (loopNumber <= 0)
				{
					customText = string.Empty;
					State = BehaviorState.Succeded;
					completeEvent.Dispatch(State);
				}
			}
			else
			{
				throw new System.Exception("Decorator nodes should only have one output");
			}
		}
	}
}
