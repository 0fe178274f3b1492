/*
 * Builds and starts NodeCanvas state machines at runtime, and registers that builder as a
 * container singleton. The path overload loads an FSM asset through the injected resource manager.
 * Every overload ends in the four-argument one, which creates a named GameObject under the parent,
 * adds an FSMController and a Blackboard, fills the blackboard from the optional parameters and
 * then starts the graph.
 */
using UnityEngine;
using FenbeVex.ResourcesEngine;
using NodeCanvas.StateMachines;
using NodeCanvas.Framework;
using System.Collections.Generic;
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.StateMachines;

namespace FenbeVex.Game.StateMachines
{
	public class StateMachineHelperRegistration : IServiceRegistration
	{
		public void RegisterServices(IContainer container)
		{
			container.RegisterSingelton<IStateMachineHelper, StateMachineHelper>(true);
		}
	}

	public class StateMachineHelper: IStateMachineHelper
	{
		[Inject]
		private IResourceManager resManager;

		public StateMachineHelper () {}

		public GameObject InstantiateStateMachine (string name, string assetPath, Transform parent)
		{
			var fsm = resManager.LoadAsset<FSM> (assetPath);
			// A missing asset returns null before any GameObject is created.
			if (fsm == null) {
				return null;
			}
			return InstantiateStateMachine (name, fsm, parent);
		}

		public GameObject InstantiateStateMachine (string name, FSM fsm, Transform parent)
		{
			return InstantiateStateMachine (name, fsm, parent, null);
		}

		public GameObject InstantiateStateMachine(string name, FSM fsm, Transform parent, Dictionary<string, object> parameters)
		{
			var FSMGO = new GameObject(name);
			// Passing false keeps the new object's local position, rotation and scale rather than
			// preserving its world placement.
			FSMGO.transform.SetParent(parent, false);
			var FSMOwner = FSMGO.AddComponent<FSMController>();
			var blackboard = FSMGO.AddComponent<Blackboard>();
			if (parameters != null) {
				foreach (var item in parameters) {
					blackboard.SetValue (item.Key, item.Value);
				}
			}
			// With DoNothing the owner does not act on its graph when enabled, so StartBehaviour
			// below starts it, after the blackboard values are set.
			FSMOwner.enableAction = GraphOwner.EnableAction.DoNothing;
			FSMOwner.StartBehaviour(fsm);
			return FSMGO;
		}

		public void DestroyStateMachine (GameObject gameObject)
		{
			FSMController FSMOwner = gameObject.AddComponent<FSMController>();
			FSMOwner.StopBehaviour ();
			GameObject.Destroy (FSMOwner.gameObject);
		}
	}
}
