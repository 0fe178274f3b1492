/*
 * Graph owner that injects container dependencies into every condition and action task of each
 * graph instance it creates, so those tasks hold their services before they run. GetRootState
 * returns the graph's prime node cast to a state.
 */
using UnityEngine;
using NodeCanvas.StateMachines;
using NodeCanvas.Framework;
using FenbeVex.IoC;
using ParadoxNotion.Design;

namespace FenbeVex.StateMachines
{
	public class FSMController : FSMOwner, Injectable {
		public FSMController() {
		}

		protected override Graph GetInstance (Graph originalGraph)
		{
			var graph = base.GetInstance (originalGraph);
			if (graph != null) {
				Inject (graph);
			}
			return graph;
		}

		protected void Inject(Graph graph) {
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

		public IState GetRootState() {
			return (IState)graph.primeNode;
		}
	}
}
