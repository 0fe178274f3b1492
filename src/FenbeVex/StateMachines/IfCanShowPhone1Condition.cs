/*
 * Condition that mirrors the global view model's CanShowPhone1 flag, read on every check.
 */
using FenbeVex.IoC;
using FenbeVex.Game.ApplicationModels;

namespace FenbeVex.StateMachines
{
	public class IfCanShowPhone1Condition : GameCondition
	{
		[Inject]
		private GlobalViewModel globalViewModel;

		protected override bool OnCheck() {
			return globalViewModel.CanShowPhone1;
		}
	}
}
