/*
 * Applies an energy refill by multiplying the value from the getRefillEnergy delegate by the
 * transaction's level and passing the product to the addEnergy delegate. It never returns
 * follow-up transactions.
 */
using FenbeVex.UserResourceEngine.Models;
using System;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Utils;

namespace Assets.FenbeVex.Game.GameResourceSystem.Utils.GameTransactionAppliers {
	public class EnergyRefillTransactionApplier : BaseGameTransactionApplier<EnergyRefillTransaction> {

		private Func<int> getRefillEnergy;
		private Action<int> addEnergy;

		public EnergyRefillTransactionApplier(Func<int> getRefillEnergy, Action<int> addEnergy) {
			this.getRefillEnergy = getRefillEnergy;
			this.addEnergy = addEnergy;
		}

		public override IList<BaseGameTransaction> Apply(EnergyRefillTransaction gameTransaction) {
			// For example, a refill value of 10 at level 3 adds 30 energy.
			int amount = (int)(getRefillEnergy() * gameTransaction.level);
			addEnergy(amount);
			return new BaseGameTransaction[0];
		}
	}
}
