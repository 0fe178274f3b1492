/*
 * Branching node: after waiting waitTime seconds it asks the subclass's Condition and runs the
 * first output when true or the second when false. The chosen child reports through
 * OutputNodesHandler, which copies that state onto this node and forwards it to the callback saved
 * at the start of the run.
 */
using System.Collections;
using NodeEditorFramework;
using UnityEngine;
using FenbeVex.Utilities;

namespace FenbeVex.BehaviorTree
{
	public abstract class ConditionNode : BehaviorNode
	{
		[SerializeField]
		float waitTime;

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			this.completeEvent = completeEvent;

			// Wait some seconds
			yield return new WaitForSeconds(waitTime);

			// Any output count other than two throws once the wait ends.
			if (OutputNodes.Count == 2)
			{
				bool result = Condition();

				if (result)
				{
					OutputNodes[0].Run(OutputNodesHandler);
				}
				else
				{
					OutputNodes[1].Run(OutputNodesHandler);
				}
			}
			else
			{
				throw new System.Exception("Condition nodes should have two inputs");
			}
		}

		protected abstract bool Condition();

		void OutputNodesHandler(BehaviorState state)
		{
			State = state;
			completeEvent.Dispatch(State);
		}

		event System.Action<BehaviorState> completeEvent;
	}
}
