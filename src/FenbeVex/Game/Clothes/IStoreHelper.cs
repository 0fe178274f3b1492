/*
 * Declares two ways to build an UnlockRequirement: one converted from a PurchaseItemRequirement,
 * and one created for wedding unlocks from a path string.
 */
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.Game.Clothes
{
    public interface IStoreHelper
    {
        UnlockRequirement ToUnlockRequirement(PurchaseItemRequirement requirement);
        UnlockRequirement CreateWeddingUnlockRequirement(string path);
    }
}
