/*
 * Condition that mirrors the global view model's CanShowPhone flag, read on every check.
 */
using FenbeVex.IoC;
using FenbeVex.Game.ApplicationModels;

namespace FenbeVex.StateMachines
{
	public class IfCanShowPhoneCondition : GameCondition
	{
		[Inject]
		private GlobalViewModel globalViewModel;

		protected override bool OnCheck() {
			return globalViewModel.CanShowPhone;
		}
	}
}
