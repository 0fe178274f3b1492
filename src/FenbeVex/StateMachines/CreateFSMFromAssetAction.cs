/*
 * Creates a child GameObject under the agent, named from the blackboard, and adds an FSMController
 * to it. The controller is given this task's blackboard and the FSM asset from the blackboard as
 * its graph.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.IoC;
using NodeCanvas.StateMachines;

namespace FenbeVex.StateMachines
{
	[Category("FenbeVex/StateMachines")]
	public class CreateFSMFromAssetAction : ActionTask
	{
		public BBParameter<NodeCanvas.StateMachines.FSM> stateMachineAsset;
		public BBParameter<string> stateMachineName;

		protected override string info { get { return "Create fsm named " + stateMachineName; } }

		protected override void OnExecute()
		{
			var instantiateFSM = new UnityEngine.GameObject(stateMachineName.value);
			instantiateFSM.transform.SetParent(agent.transform);
			var fsmComponent = instantiateFSM.AddComponent<FSMController>();
			// Assigns this task's blackboard rather than a new one, so the new state machine works
			// with the same blackboard.
			fsmComponent.blackboard = blackboard;
			fsmComponent.graph = stateMachineAsset.value;
			EndAction(true);
		}
	}
}
