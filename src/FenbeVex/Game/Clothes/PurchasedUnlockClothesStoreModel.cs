/*
 * Clothes store model in which a purchased item always counts as unlocked; items not yet bought
 * fall back to the base class's requirement-based lock check.
 */
using FenbeVex.IoC;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using Hollywood.Models;
using FenbeVex.Game.Characters;
using FenbeVex.Store;

namespace FenbeVex.Game.Clothes
{
    public class PurchasedUnlockClothesStoreModel : ClothesStoreModel
    {
        [Inject]
        private ICharacterClothesModel clothesModel;

        public PurchasedUnlockClothesStoreModel()
        {
        }

        protected override bool IsLocked(ClothesConfig item, IList<PurchaseItemRequirement> requirements)
        {
            // Short-circuits, so base.IsLocked is never consulted for purchased items.
            return !clothesModel.IsItemPurchased(item.name) && base.IsLocked(item, requirements);
        }
    }
}
