/*
 * Loads an FSM asset from a resource path, then creates a child GameObject under the agent with an
 * FSMController. The controller uses this task's blackboard and the loaded asset as its graph. The
 * action ends with success.
 */
using FenbeVex.IoC;
using NodeCanvas.Framework;
using FenbeVex.ResourcesEngine;

namespace FenbeVex.StateMachines
{
	public class CreateNewFSMAction : GameAction
	{
		public BBParameter<string> stateMachineAssetPath;
		public BBParameter<string> stateMachineName;
		[Inject]
		IResourceManager resManager;

		protected override string info { get { return "Create fsm named " + stateMachineName; } }

		protected override void OnExecute()
		{
			// The asset is loaded before the object is created. The result is assigned to the
			// graph without a null check.
			var stateMachineAsset = resManager.LoadAsset<NodeCanvas.StateMachines.FSM> (stateMachineAssetPath.value);

			var instantiateFSM = new UnityEngine.GameObject(stateMachineName.value);
			instantiateFSM.transform.SetParent(agent.transform);
			var fsmComponent = instantiateFSM.AddComponent<FSMController>();
			fsmComponent.blackboard = blackboard; 
			fsmComponent.graph = stateMachineAsset;
			EndAction(true);            
		}
	}
}
