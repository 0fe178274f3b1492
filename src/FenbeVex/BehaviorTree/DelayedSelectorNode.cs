/*
 * Selector that first waits customDelay seconds and then runs the ordinary selector run, which
 * adds its own delay on top.
 */
using System.Collections;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Selector/Delayed Selector Node")]
	public class DelayedSelectorNode : SelectorNode
	{
		[SerializeField]
		protected float customDelay;

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(customDelay);
			// The base run is started as its own coroutine and yielded on, so this one finishes
			// only after it.
			yield return CoroutineExecutor.StartCoroutine(base.RunWithDelay(completeEvent)).coroutine;
		}
	}
}
