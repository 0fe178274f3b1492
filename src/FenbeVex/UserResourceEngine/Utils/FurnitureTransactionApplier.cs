/*
 * Applies a player-image item transaction by adding its item to the injected player image model.
 * It returns an empty array, so nothing follows from it.
 */
using System.Collections.Generic;

using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.UserResourceEngine.Utils {
	public class FurnitureTransactionApplier : BaseGameTransactionApplier<GamePlayerImageItemTransaction>, Injectable {

		[Inject]
		PlayerImageModel playerImage;

		public FurnitureTransactionApplier() {
		}

		public override IList<BaseGameTransaction> Apply(GamePlayerImageItemTransaction transaction) {
			playerImage.AddItem(transaction.item);
			return new BaseGameTransaction[0];
		}
	}
}
