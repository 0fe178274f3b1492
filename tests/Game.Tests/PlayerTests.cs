/*
 * xUnit tests that drive the game through command objects run by the shared executor, then read
 * the resulting amounts, dress-up items, checkpoints and player image back from the model. The
 * constructor registers the clothes, store, random and random-look services as singletons before
 * FirstStart, so each test starts from a freshly started world that can resolve them. Give builds
 * resource transactions, used both to top up the player and as a clue reward.
 */
using System.Linq;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using FenbeVex.Controllers.Commands;
using FenbeVex.Enums;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Clues;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities.RandomGenerators;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Clothes, the random look, furniture and clues on the world GameWorldTest builds, with the clothes services
    /// registered as GameContext registers them.
    /// </summary>
    public class PlayerTests : GameWorldTest
    {
        public PlayerTests()
        {
            ioc.RegisterSingelton<IClothesLibrary, ClothesLibrary>();
            ioc.RegisterSingelton<IColorsLibrary, ColorsLibrary>();
            ioc.RegisterSingelton<IClothesCategoriesLibrary, ClothesCategoriesLibrary>();
            ioc.RegisterSingelton<IResourceCommandExecutor, ResourceCommandExecutor>();
            ioc.RegisterSingelton<IClothesStoreModel, PurchasedUnlockClothesStoreModel>();
            ioc.RegisterSingelton<IRandom, MZUnityRandomGenerator>();
            ioc.RegisterSingelton<IWearRandomClothes, WearRandomClothes>();
            FirstStart();
        }

        /// <summary>
        /// Looks up the resource config for the enum value and pairs it with an amount. It only
        /// builds the transaction; applying it is left to the caller, such as ApplyTransaction here
        /// or the clue's reward payout.
        /// </summary>
        GameResourceTransaction Give(GameResourceEnum resource, int amount)
        {
            return new GameResourceTransaction(config.GameResources.GetGameResource(resource), amount);
        }

        [Fact]
        public void ClothesAreBoughtWithCashOnceAndWornFromTheDressUpModel()
        {
            var shirt = new[] { ioc.Resolve<IClothesLibrary>().GetConfig("Shirt") };
            Assert.DoesNotContain("Shirt", model.dressUpModel.BoughtItems);
            // Before any top-up, the buy command reports failure, so the starting funds alone
            // cannot cover the shirt.
            Assert.False(executor.Execute(new BuyClothesCommand(shirt)));

            // Adds 200 through the in-game batch type so that the next buy of the same shirt can
            // succeed.
            resUtils.ApplyTransaction(Give(GameResourceEnum.Cash, 200), TransactionBatchType.InGameWithoutDropItem);
            Assert.True(executor.Execute(new BuyClothesCommand(shirt)));
            // The two amount checks pin both the deduction and the second amount the purchase
            // changes, and the checkpoint check shows that a first purchase also marks
            // FirstPurchase.
            Assert.Equal(100, Amount(2));
            Assert.Equal(3, Amount(100));
            Assert.Contains("Shirt", model.dressUpModel.BoughtItems);
            Assert.True(model.checkpointModel.IsReached("FirstPurchase", 1));
            // Buying an item already in BoughtItems is refused.
            Assert.False(executor.Execute(new BuyClothesCommand(shirt)));

            var anna = config.Characters.GetCharacterConfig("Anna");
            // The worn list is stored for that character in the order given.
            Assert.True(executor.Execute(new SetClothesCommand(anna, new[] { "Shirt", "Jeans" })));
            Assert.Equal(new[] { "Shirt", "Jeans" }, model.dressUpModel.GetItemsForCharacter(anna));
        }

        [Fact]
        public void ARandomLookFillsTheMandatorySlotsWithOwnedClothesThatDoNotOverlap()
        {
            var wear = ioc.Resolve<IWearRandomClothes>();
            // Twenty draws are made so that several random picks are checked, and every one of
            // them must pass.
            for (int i = 0; i < 20; i++)
            {
                var look = wear.GetRandomClothes(ClothesSlot.Top | ClothesSlot.Bottom).ToList();
                // covered accumulates slot flags, so a non-zero AND with a new item's slots means
                // two items share a slot. Example: Top and then Bottom gives None & Top = None,
                // then Top & Bottom = None, ending at Top|Bottom.
                var covered = ClothesSlot.None;
                foreach (var item in look)
                {
                    Assert.Equal(ClothesSlot.None, covered & item.Slots);
                    covered |= item.Slots;
                }
                Assert.Equal(ClothesSlot.Top | ClothesSlot.Bottom, covered);
                // Shirt is not owned in this world, so no random look may include it.
                Assert.DoesNotContain(look, x => x.name == "Shirt");
            }
        }

        [Fact]
        public void FurnitureIsBoughtWithItsStatusBonusAndThenPlacedAtItsLocation()
        {
            var sofa = config.PlayerImageItems[0];
            var home = config.Locations.locations[0];
            // Placing the sofa before it is owned is refused.
            Assert.False(executor.Execute(new SelectPlayerImageItemCommand(home, sofa.ItemType, sofa, model.playerImage)));

            // Builds the purchase in code rather than loading it: 120 in soft currency, granting
            // the sofa.
            var purchase = ScriptableObject.CreateInstance<PurchaseItem>();
            purchase.currencyType = CurrencyType.SoftCurrency;
            purchase.price = 120;
            purchase.playerImageItems = new[] { new GamePlayerImageItemTransaction { item = sofa } };
            Assert.True(executor.Execute(new PerformInternalPurchaseCommand(purchase, config.GameResources)));
            // The purchase takes 120 from the first amount and raises the second one, the sofa's
            // status bonus.
            Assert.Equal(180, Amount(2));
            Assert.Equal(5, Amount(100));

            Assert.True(executor.Execute(new SelectPlayerImageItemCommand(home, sofa.ItemType, sofa, model.playerImage)));
            // Once the sofa is owned, selecting it places it in the Sofa slot of the first
            // location.
            Assert.Same(sofa, model.playerImage.GetItem(home, "Sofa"));
        }

        [Fact]
        public void AClueMarkedSeenIsRevealedAndPaysItsRewardOnce()
        {
            // Builds the clue in code, with id 501 and a reward of 7 diamonds.
            var clue = ScriptableObject.CreateInstance<ClueConfig>();
            clue.id = 501;
            clue.rewards = new[] { Give(GameResourceEnum.Diamonds, 7) };
            Assert.True(executor.Execute(new MarkCluesAsSeenCommand(model.checkpointModel, new[] { clue })));
            // Marking the same clue a second time reports failure, so the amount checked next
            // reflects the reward paid only once.
            Assert.False(executor.Execute(new MarkCluesAsSeenCommand(model.checkpointModel, new[] { clue })));
            Assert.Equal(27, Amount(3));
            // Revealing a clue writes a checkpoint whose key carries the clue id.
            Assert.True(model.checkpointModel.IsReached("ClueRevealed_501", 1));
        }
    }
}
