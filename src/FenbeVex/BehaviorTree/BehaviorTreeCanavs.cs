/*
 * Runs a behavior tree from a LegacyNodeCanvas in a loop. Init injects and initializes every
 * BehaviorNode subclass on the canvas. Start marks all nodes Visiting, finds the root and runs it
 * after delay seconds. Each completion calls Start again while active, so the tree repeats until
 * Stop.
 */
using System.Collections;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	public class BehaviorTreeCanavs
	{
		private float delay = 0.1f;
		public float Delay {
			set {
				delay = value;
			}
		}

		private bool active;
		private LegacyNodeCanvas nodeCanvas;

		private BehaviorTreeState state;
		public BehaviorTreeState State
		{
			get {
				return state;
			}
		}

		public void Init(LegacyNodeCanvas nodeCanvas)
		{
			this.nodeCanvas = nodeCanvas;
			nodeCanvas.nodes.ForEach(x =>
			{
				if(x != null && x.GetType().IsSubclassOf(typeof(BehaviorNode))) {
					var n = x as BehaviorNode;
					n.Inject();
					n.Init();
				}
			});
		}

		public void Start()
		{
			active = true;
			state = BehaviorTreeState.Running;
			var behaviorNodes = new System.Collections.Generic.List<BehaviorNode>();
			BehaviorNode rootNode = null;
			nodeCanvas.nodes.ForEach(x => {
				if(x != null && x.GetType().IsSubclassOf(typeof(BehaviorNode))) {
					var n = x as BehaviorNode;
					behaviorNodes.Add(n);
					n.State = BehaviorState.Visiting;
					n.delay = delay;
					// A node whose first input is missing or unconnected counts as the root; if
					// several match, the last one in the canvas list wins, and with none the tree
					// stays Idle.
					if(n.Inputs == null || n.Inputs.Count == 0 || n.Inputs[0].connection == null || n.Inputs[0].connection.body == null)
					{
						rootNode = n;
					}
				}
			});
			if(rootNode != null)
			{
				CoroutineExecutor.StartCoroutine(Run(rootNode));
			}
			else
			{
				state = BehaviorTreeState.Idle;
			}
		}

		IEnumerator Run(BehaviorNode node)
		{

			// active is checked only before the wait.
			if (!active)
				yield break;

			yield return new WaitForSeconds(delay);

			node.Run(NodeCompleteHandler);
		}

		private void NodeCompleteHandler(BehaviorState state)
		{
			if(active)
			{
				Start();
			}
		}

		public void Stop()
		{
			state = BehaviorTreeState.Idle;
			active = false;
		}
	}
}
