/*
 * Selector that tries its outputs in order until one succeeds. After the delay and the
 * CustomOperation hook, CheckNextOutPut starts the child at outputIndex and advances the index;
 * NodeCompleteHandler either ends with Succeded or asks for the next child, and running past the
 * last child ends with Failed. Each ending goes through ChangeStateWithDelay, which sets State,
 * reruns the hook, waits the delay again, then calls the saved callback.
 */
using System.Collections;
using System.Linq;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Selector/Selector Node")]
	public class SelectorNode : BehaviorNode
	{
		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			// Reset so each run of the node starts again from the first output.
			outputIndex = 0;
			this.completeEvent = completeEvent;

			// Wait some seconds
			yield return new WaitForSeconds(delay);

			yield return CoroutineExecutor.StartCoroutine(CustomOperation()).coroutine;

			CoroutineExecutor.StartCoroutine(CheckNextOutPut());
		}

		protected virtual IEnumerator CustomOperation()
		{
			yield break;
		}

		IEnumerator CheckNextOutPut()
		{
			// With no outputs this branch is skipped on the first call, so the node fails straight
			// away.
			if (outputIndex < OutputNodes.Count)
			{
				OutputNodes[outputIndex].Run(NodeCompleteHandler);
				outputIndex++;
			}
			else
			{
				yield return CoroutineExecutor.StartCoroutine(ChangeStateWithDelay(BehaviorState.Failed)).coroutine;
			}
		}

		void NodeCompleteHandler(BehaviorState state)
		{
			// If current node is failed, move to next node
			if (state == BehaviorState.Succeded)
			{
				CoroutineExecutor.StartCoroutine(ChangeStateWithDelay(BehaviorState.Succeded));
			}
			else
			{
				CoroutineExecutor.StartCoroutine(CheckNextOutPut());
			}
		}

		IEnumerator ChangeStateWithDelay(BehaviorState state)
		{
			State = state;

			yield return CoroutineExecutor.StartCoroutine(CustomOperation()).coroutine;

			// Wait some seconds
			yield return new WaitForSeconds(delay);

			completeEvent.Dispatch(state);
		}

		event System.Action<BehaviorState> completeEvent;

		int outputIndex;
	}
}
