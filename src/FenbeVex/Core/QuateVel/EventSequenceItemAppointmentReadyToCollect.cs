/*
 * Prepares a romantic appointment slot by granting exactly the diamonds for one speed-up and then
 * speeding an appointment up. Action checks three cases in order. First it looks for a slot to
 * speed up. Next it looks for a ready slot, which is collected and restarted with the first
 * available appointment. Last it looks for a free slot, which is started with that appointment.
 * GiveDiamonds runs one diamond transaction through the command executor.
 */
using System.Linq;
using FenbeVex.Core.QuateVel;
using FenbeVex;
using FenbeVex.IoC;
using FenbeVex.RelationshipSystem;
using FenbeVex.UserResourceEngine.Controllers.Debug;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Controller;
using FenbeVex.Utilities;

namespace FenbeVex.Core.QuateVel
{
	public class EventSequenceItemAppointmentReadyToCollect : EventSequenceItem
	{
		[Inject]
		private RomanticAppointmentsViewModel viewModel;

		[Inject]
		private IGameResourceCollection resources;

		[Inject]
		private ICommandExecutor executor;

		public override void Action()
		{
			int index;
			// Only the first matching case runs. If no slot qualifies, nothing is granted.
			if (viewModel.GetSlotToSpeedup(out index))
			{
				var active = viewModel.GetActiveForSlot(index);
				// The grant equals the price from GetSpeedUpPrice and is made before Speedup is
				// called.
				GiveDiamonds(viewModel.GetSpeedUpPrice(active));
				viewModel.Speedup(active);
			}
			else if (viewModel.GetSlotToReadyCollect(out index))
			{
				viewModel.CollectAppointment(index);
				// First throws InvalidOperationException if no appointment is available.
				RomanticAppointmentVO first = viewModel.GetAvailable().First();
				viewModel.StartAppointment(index, first);
				GiveDiamonds(viewModel.GetSpeedUpPrice(first));
				viewModel.Speedup(first);
			}
			else if (viewModel.GetNextFreeSlot(out index))
			{
				RomanticAppointmentVO first = viewModel.GetAvailable().First();
				viewModel.StartAppointment(index, first);
				GiveDiamonds(viewModel.GetSpeedUpPrice(first));
				viewModel.Speedup(first);
			}
		}

		private void GiveDiamonds(int price)
		{
			GameResourceConfig resource = resources.GetGameResource(GameResourceEnum.Diamonds);
			
			RunTransactionCommand cmd = new RunTransactionCommand(true);
			cmd.transactions = new GameResourceTransaction[1];
			// One transaction whose amount is the given price.
			cmd.transactions[0] = new GameResourceTransaction(resource, price);
			executor.Execute(cmd);
		}
	}
}
