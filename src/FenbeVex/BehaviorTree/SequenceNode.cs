/*
 * Sequence that runs its outputs in order and stops at the first one that does not succeed. The
 * run waits the delay, runs the CustomOperation hook, then CheckNextOutPut starts the child at
 * outputIndex and advances it; NodeCompleteHandler continues while children succeed. Results go
 * out through ChangeStateWithDelay, which sets State, reruns the hook and waits again before
 * calling the saved callback.
 */
using System.Collections;
using System.Linq;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Sequence/Sequence Node")]
	public class SequenceNode : BehaviorNode
	{
		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			outputIndex = 0;
			this.completeEvent = completeEvent;

			// Wait some seconds
			yield return new WaitForSeconds(delay);

			yield return CoroutineExecutor.StartCoroutine(CustomOperation()).coroutine;

			CheckNextOutPut();
		}

		protected virtual IEnumerator CustomOperation()
		{
			yield break;
		}

		void CheckNextOutPut()
		{
			if (outputIndex < OutputNodes.Count)
			{
				OutputNodes[outputIndex].Run(NodeCompleteHandler);
				outputIndex++;
			}
			else
			{
				// Only reached when there are no outputs, because the handler ends the sequence
				// before the index passes the last child.
				CoroutineExecutor.StartCoroutine(ChangeStateWithDelay(BehaviorState.Failed));
			}
		}

		void NodeCompleteHandler(BehaviorState state)
		{
			//if current node is succeded, move to next node
			if (state == BehaviorState.Succeded)
			{
				//Check all sequence succeded
				if (outputIndex == OutputNodes.Count)
				{
					CoroutineExecutor.StartCoroutine(ChangeStateWithDelay(BehaviorState.Succeded));
				}
				else
				{
					CheckNextOutPut();
				}
			}
			else
			{
				// Sequence failed
				CoroutineExecutor.StartCoroutine(ChangeStateWithDelay(BehaviorState.Failed));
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
