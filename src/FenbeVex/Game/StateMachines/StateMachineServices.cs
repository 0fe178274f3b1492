/*
 * Registers StateMachineTriggers as the IStateMachineTriggers singleton when the container runs
 * its service registrations.
 */
using UnityEngine;
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;


namespace FenbeVex.Game.StateMachines
{
	public class StateMachineServices: IServiceRegistration
	{
		public StateMachineServices(){}

		public void RegisterServices(IContainer container)
		{
			container.RegisterSingelton<IStateMachineTriggers, StateMachineTriggers>(true);
		}
	}
}
