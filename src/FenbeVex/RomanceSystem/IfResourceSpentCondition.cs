/*
 * Condition that becomes true when a transaction spends the chosen resource. OnInit subscribes to
 * the resource model's applied-transaction event. OnCheck always reports false, and the handler
 * raises the condition through YieldReturn for each matching transaction in a batch.
 */
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.StateMachines;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
	public class IfResourceSpentCondition : GameCondition
	{
		public BBParameter<GameResourceEnum> resource;

		[Inject]
		private IGameResourceModel resourceModel;

		protected override string info {
			get {
				return resource + " spent";
			}
		}

		protected override string OnInit ()
		{
			resourceModel.OnTransactionApplied += OnGameResourceEventHandler;
			return null;
		}

		protected override bool OnCheck ()
		{
			return false;
		}

		void OnGameResourceEventHandler (TransactionBatch batch)
		{
			foreach (BaseGameTransaction item in batch.transaction) {
				if (item is GameResourceTransaction) {
					GameResourceConfig resConfig = ((GameResourceTransaction)item).resource;
					// A match needs the config id to equal the enum's integer value and a negative
					// minValue; minValue -10 counts, while 0 or above does not.
					if (resConfig.id == (int)resource.value && ((GameResourceTransaction)item).minValue < 0) {
						YieldReturn (true);
					}
				}
			}
		}
	}
}
