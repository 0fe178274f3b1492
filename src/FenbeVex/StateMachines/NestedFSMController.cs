/*
 * FSM state that runs another FSM as a sub-machine. OnEnter clones the referenced FSM, injects its
 * tasks and binds it to this graph's agent and blackboard. It then starts the clone with
 * base.Finish as the completion callback, so this state finishes when the nested one does.
 * OnUpdate ticks the nested graph, OnExit stops it if it is running or paused, and OnPause pauses
 * it. Clones are cached per source FSM and exposed through IGraphAssignable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.IoC;

namespace FenbeVex.StateMachines
{
	[Category ("FenbeVex/StateMachines")]
	[Name ("FSM")]
	[Description ("Execute a nested FSM OnEnter and Stop that FSM OnExit. This state is Finished when the nested FSM is finished as well")]
	public class NestedFSMController : FSMState, Injectable, IGraphAssignable
	{
		[SerializeField]
		protected BBParameter<FSM>	_nestedFSM;
		FSM currentInstance;
		/// <summary>
		/// Maps each source FSM to its clone, so entering again with the same source reuses one
		/// instance.
		/// </summary>
		Dictionary<FSM, FSM> instances = new Dictionary<FSM, FSM>();

		public NestedFSMController()
		{
		}

		public FSM nestedFSM {
			get {return _nestedFSM.value;}
			set {_nestedFSM.value = value;}
		}

		Graph IGraphAssignable.nestedGraph {
			get {return nestedFSM;}
			set {nestedFSM = (FSM)value;}
		}

		Graph[] IGraphAssignable.GetInstances() {
			return instances.Values.ToArray ();
		}


		protected override void OnEnter ()
		{
			// With no FSM assigned, the state finishes at once with false.
			if (nestedFSM == null) {
				Finish (false);
				return;
			}
			currentInstance = CheckInstance ();
			currentInstance.StartGraph (graphAgent, graphBlackboard, false, base.Finish);
		}

		protected override void OnUpdate ()
		{
			currentInstance.UpdateGraph ();
		}

		protected override void OnExit ()
		{
			if (currentInstance != null) {
				// Only a nested graph that is still running or paused is stopped.
				if (currentInstance.isRunning || currentInstance.isPaused) {
					currentInstance.Stop (true);
				}
			}
		}
		protected override void OnPause ()
		{
			if (currentInstance != null) {
				currentInstance.Pause ();
			}
		}

		FSM CheckInstance ()
		{
			//same instance
			if (nestedFSM == currentInstance) {
				return currentInstance;
			}

			FSM instance = null;
			// On a cache miss the source is cloned; on a hit the clone is reused, but it is still
			// injected and rebound below.
			if (!instances.TryGetValue (nestedFSM, out instance)) {
				instance = Graph.Clone<FSM> (nestedFSM);
				instances [nestedFSM] = instance;
			}

			Inject (instance);
			instance.agent = graphAgent;
			instance.blackboard = graphBlackboard;
			// The parameter is replaced by the clone, so on the next OnEnter the early return
			// reuses it. For example, source A becomes clone A', and A' is what nestedGraph then
			// reports.
			nestedFSM = instance;
			return instance;
		}
		protected void Inject(Graph graph) {
			// Resolves the container on each call and injects every condition and action task, the
			// same way FSMController does for top-level graphs.
			IContainer container = this.Resolve<IContainer> ();
			var taskConditions = graph.GetAllTasksOfType<ConditionTask>();
			foreach (var condition in taskConditions)
			{
				container.Inject(condition);
			}
			var taskActions = graph.GetAllTasksOfType<ActionTask> ();
			foreach (var action in taskActions)
			{
				container.Inject(action);
			}
		}
	}
}
