/*
 * Base class for behavior-tree nodes in a NodeEditorFramework canvas. Run marks the node as
 * running and starts RunWithDelay on the coroutine executor. Subclasses override RunWithDelay to
 * do their work, then report a BehaviorState through the callback or hand control on with
 * RunOutputNode. Neighbor lists are built lazily from knob connections and cleared at each Run, so
 * graph edits are picked up on the next run. NodeGUI tints the node by its state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	public abstract class BehaviorNode : Node, Injectable
	{
		public float delay;

		protected string customText = string.Empty;

		private List<BehaviorNode> outputNodes;
		protected List<BehaviorNode> OutputNodes {
			get
			{
				if (outputNodes == null)
				{
					outputNodes = GetBehaviorNodeConnections<NodeOutput>(Outputs);
				}
				return outputNodes;
			}
		}

		private List<BehaviorNode> inputNodes;
		protected List<BehaviorNode> InputNodes {
			get {
				if (inputNodes == null)
				{
					inputNodes = GetBehaviorNodeConnections<NodeInput>(Inputs);
				}
				return inputNodes;
			}
		}

		protected BehaviorState state;

		public virtual void Init() { }

		public virtual void Uninit() { }

		/// <summary>
		/// Handles both knob kinds: an output contributes every connected node, an input only its
		/// single connection; bodies that are not BehaviorNodes are skipped.
		/// </summary>
		private List<BehaviorNode> GetBehaviorNodeConnections<T>(List<T> list) where T : NodeKnob
		{
			var nodes = new List<BehaviorNode>();
			list.ForEach(k => {
				var x = k as NodeOutput;
				if (x == null)
				{
					var i = k as NodeInput;
					if (i != null && i.connection != null)
					{
						var b = i.connection.body as BehaviorNode;
						if (b != null)
						{
							nodes.Add(b);
						}
					}
					return;
				}
				if (x.connections != null && x.connections.Count > 0)
				{
					x.connections.ForEach(y => { 
						if(y.body != null)
						{
							var n = y.body as BehaviorNode;
							if (n != null)
							{
								nodes.Add(n);
							}
						}
					});
				}
			});
			return nodes;
		}

		public override string GetID {
			get {
				return GetType().Name;
			}
		}

		public BehaviorState State
		{
			get {
				return state;
			}
			set {
				state = value;
			}
		}

		public void Run(Action<BehaviorState> completeEvent)
		{
			outputNodes = null;
			inputNodes = null;
			State = BehaviorState.Runnung;
			CoroutineExecutor.StartCoroutine(RunWithDelay(completeEvent));
		}

		/// <summary>
		/// The base version finishes without calling completeEvent; subclasses supply the work.
		/// </summary>
		protected virtual IEnumerator RunWithDelay(Action<BehaviorState> completeEvent) {
			yield break;
		}

		public override Node Create (Vector2 pos) {
			// Builds an instance of the runtime subclass at pos, 150 by 60, named after the type,
			// with one input and one output knob of type Float.
			Node node = (Node)ScriptableObject.CreateInstance(GetType());

			node.rect = new Rect(pos.x, pos.y, 150, 60);
			node.name = GetID;
			node.CreateInput("Input", "Float");
			node.CreateOutput("Output", "Float");
			

			return node;
		}

		public virtual void RunOutputNode(Action<BehaviorState> completeEvent)
		{
			// Follows only the first connection of the first output; with none, the callback
			// receives this node's own state, which ends the chain.
			BehaviorNode outputNode = null;
			if(Outputs != null && Outputs.Count > 0)
			{
				var output = Outputs[0];
				if(output != null)
				{
					if(output.connections != null && output.connections.Count > 0)
					{
						var input = output.connections[0];
						if(input != null)
						{
							outputNode = input.body as BehaviorNode;
						}
					}
				}
			}

			if(outputNode != null)
			{
				outputNode.Run(completeEvent);
			}
			else
			{
				completeEvent.Dispatch(state);
			}
		}

		protected internal override void NodeGUI ()
		{
			// Saves GUI.color so the state tint covers only this node and is restored at the end;
			// Visiting draws white.
			var oldColor = GUI.color;
			switch (State)
			{
				case BehaviorState.Failed:
					GUI.color = Color.red;
					break;
				case BehaviorState.Succeded:
					GUI.color = Color.green;
					break;
				case BehaviorState.Runnung:
					GUI.color = Color.cyan;
					break;
				case BehaviorState.Visiting:
					GUI.color = Color.white;
					break;
			}

			GUILayout.Label(State.ToString() + " " + customText);
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			foreach (NodeInput input in Inputs) {
				input.DisplayLayout();
			}
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			foreach (NodeOutput output in Outputs) {
				output.DisplayLayout();
			}
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUI.color = oldColor;
		}
	}
}
