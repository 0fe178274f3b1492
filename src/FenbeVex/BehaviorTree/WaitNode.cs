/*
 * Decorator that holds its single child back by waitTime seconds, one by default, then passes the
 * child's reported state through as its own. Any other output count throws after the wait.
 */
using System.Collections;
using NodeEditorFramework;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/wait/Wait Node")]
	public class WaitNode : BehaviorNode
	{
		[SerializeField]
		float waitTime = 1;

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			// Wait some seconds
			yield return new WaitForSeconds(waitTime);

			if (OutputNodes.Count == 1)
			{
				OutputNodes[0].Run(
					state =>
					{
						State = state;
						completeEvent.Dispatch(State);
					}
				);
			}
			else
			{
				throw new System.Exception("Decorator nodes should only have one output");
			}
		}
	}
}
