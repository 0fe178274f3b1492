/*
 * Asks the injected helper to instantiate the FSM asset under the agent's Transform, using the
 * asset's own name, then ends with success.
 */
using FenbeVex.Game.StateMachines;
using FenbeVex.IoC;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class InstantiateStateMachineAction : GameAction
	{
		public BBParameter<NodeCanvas.StateMachines.FSM> stateMachineAsset;

		[Inject]
		IStateMachineHelper stateMachineHelper; 

		protected override void OnExecute()
		{
			stateMachineHelper.InstantiateStateMachine (stateMachineAsset.value.name, stateMachineAsset.value, agent.transform);
			EndAction(true);
		}
	}
}
