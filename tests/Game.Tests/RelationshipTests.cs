/*
 * Drives the romantic appointment slots and the relationship level rules through the container
 * that GameWorldTest provides, and checks resource amounts and model values rather than views. The
 * constructor runs FirstStart and then registers the appointment config collection, its utilities
 * and the view model as singletons. Appointments and Manager each add what one group of tests
 * needs. A test calls one of them before it touches those services. Amounts change only through
 * resUtils transactions, so each assertion checks what the game's transaction path left behind.
 */
using Assets.Hollywood.Views.Relationship;
using Hollywood.Views.Relationship;
using Hollywood.Views.RomanceViews;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.RelationshipSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Romantic appointments and relationship level-ups, with the services GameContext registers and GameController
    /// starts, on the test configs (appointment Test/Rel/Coffee, character Test/Rel/Cara).
    /// </summary>
    public class RelationshipTests : GameWorldTest
    {
        public RelationshipTests()
        {
            // FirstStart runs before the appointment services are registered. None of them is
            // resolved here, so a test can still change the config before Appointments resolves
            // the view model.
            FirstStart();
            ioc.RegisterSingelton<RomanticAppointmentConfigCollection>(config.RomanticAppointmentConfigs);
            ioc.RegisterSingelton<IRomanticAppointmentUtilis, RomanticAppointmentUtilis>();
            ioc.RegisterSingelton<RomanticAppointmentsViewModel, RomanticAppointmentsViewModel>();
        }

        // As GameController starts it: the slots of the game config, then the pool and the offered appointments.
        RomanticAppointmentsViewModel Appointments()
        {
            // Three slots: slot 0 with no price set, slot 1 at 10 and slot 2 at 15. The config is
            // set before Init reads it, and the unlock test's prices come from here.
            config.Game.romanticAppointmentSlotsConfig = new RomanticAppointmentSlotsConfig
            {
                slots = new[] { new RomanticAppointmentSlot(), new RomanticAppointmentSlot { unlockPrice = 10 }, new RomanticAppointmentSlot { unlockPrice = 15 } }
            };
            var appointments = ioc.Resolve<RomanticAppointmentsViewModel>();
            // Init takes the slots first. MakeAvailable then fills the offered list, which the
            // first test expects to hold exactly one appointment.
            appointments.Init(config.Game.romanticAppointmentSlotsConfig);
            appointments.MakeAvailable();
            return appointments;
        }

        [Fact]
        public void AnAppointmentInASlotIsSpedUpForDiamondsAndCollectedWithItsReward()
        {
            var appointments = Appointments();
            // Assert.Single both checks that exactly one appointment is offered and returns it for
            // the steps below.
            var coffee = Assert.Single(appointments.GetAvailable());
            Assert.True(appointments.GetNextFreeSlot(out int slot));
            // Starting the appointment moves it out of the offered list and into the slot.
            appointments.StartAppointment(slot, coffee);
            Assert.Same(coffee, appointments.GetActiveForSlot(slot));
            Assert.Empty(appointments.GetAvailable());
            // The collect command is refused while the appointment is still running, so Execute
            // returns false.
            Assert.False(executor.Execute(new CollectAppointmentSlotCommand(slot)));

            // Speedup charges the price of 5 from resource 3, which then reads 15, so it held 20
            // before. The unlock test's 20 − 10 = 10 agrees.
            Assert.Equal(5, appointments.GetSpeedUpPrice(coffee));
            appointments.Speedup(coffee);
            Assert.Equal(15, Amount(3));
            Assert.True(appointments.IsSlotReadyToCollect());

            // Collecting pays the reward into resource 2, empties the slot, counts one completion
            // and offers the same object again.
            appointments.CollectAppointment(slot);
            Assert.Equal(301, Amount(2));
            Assert.Null(appointments.GetActiveForSlot(slot));
            Assert.Equal(1, coffee.timesDone);
            Assert.Same(coffee, Assert.Single(appointments.GetAvailable()));
        }

        [Fact]
        public void SlotsUnlockInOrderAndCostTheirDiamonds()
        {
            var appointments = Appointments();
            // Only slot 0, which has no unlock price, is open at the start.
            Assert.Equal(new[] { 0 }, appointments.GetAvailableSlots());
            // Slot 2 can't be bought before slot 1: the command is refused even with its full
            // price of 15.
            Assert.False(executor.Execute(new UnlockAppointmentSlotCommand(2, 15)));

            // GetNextSlotToUnlock reports slot 1, the first locked slot.
            Assert.True(appointments.GetNextSlotToUnlock(out int next));
            // Unlocking through the slot's config charges its price of 10: 20 − 10 leaves 10, and
            // slot 2 stays locked.
            appointments.UnlockSlot(appointments.SlotsConfig.slots[next]);
            Assert.False(appointments.IsSlotLocked(1));
            Assert.Equal(10, Amount(3));
            Assert.True(appointments.IsSlotLocked(2));
        }

        // RelationshipsManager as GameController starts it (Init is left to the caller).
        IRelationshipsManager Manager()
        {
            // A UI canvas with a RectTransform is registered before the resource, widget and popup
            // services are.
            ioc.RegisterSingelton(new GameObject("UICanvas", typeof(RectTransform)).AddComponent<UICanvasView>());
            ioc.RegisterSingelton<IResourceManager, ResourceManager>();
            ioc.RegisterSingelton<IWidgetManager, WidgetManager>();
            ioc.RegisterSingelton<PopUpManager, PopUpManager>();
            // PopUpManager is started before the relationship helper and manager are registered.
            ioc.Resolve<PopUpManager>().Init();
            ioc.RegisterSingelton<IRelationshipHelper, RelationshipHelper>();
            ioc.RegisterSingelton<IRelationshipsManager, RelationshipsManager>();
            return ioc.Resolve<IRelationshipsManager>();
        }

        // In skip mode, where a level-up pays its rewards at once instead of when its popup closes.
        [Fact]
        public void ARelationshipLevelUpPaysItsRewardsOnceEvenWhenTheLevelIsReachedAgain()
        {
            var manager = Manager();
            var cara = config.Characters.GetCharacterConfig("Cara");
            var cash = config.GameResources.GetGameResource(GameResourceEnum.Cash);
            // Cara's only level-up reward is at level 1: 50 cash and an empty array of location
            // changes.
            cara.relationshipLevelUpReward = new[]
            {
                new RelationshipLevelUpReward { level = 1, gameResourceRewards = new[] { new GameResourceTransaction(cash, 50) }, locationStateChanges = new LocationStateChange[0] }
            };
            // With steps 10 and 20, 12 points reach level 1, because 12 ≥ 10 and 12 < 20.
            config.Game.relationshipLevelSteps = new[] { 10, 20 };
            // The rewards, the steps and skip mode are all set before manager.Init runs.
            ioc.Resolve<GlobalViewModel>().SkipModeEnabled = true;
            manager.Init(new RelationshipSlideInPlayer().Inject(), new AppointmentSlideInPlayer().Inject());

            // In skip mode the 50 cash is paid as soon as level 1 is reached, so resource 2 reads
            // 350 right away.
            resUtils.ApplyTransaction(new GameResourceTransaction(cara.relationShipPoints, 12), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal(1, model.gameResources.GetCurrentValue(cara.relationShipLevel.id));
            Assert.Equal(350, Amount(2));
            // Asking for pending rewards afterwards pays nothing more, because the reward was
            // already paid.
            manager.TryToShowLevelUpPopupIfPendingRelationshipRewardsExist();
            Assert.Equal(350, Amount(2));

            // 12 − 5 leaves 7 points, which is level 0. Adding 10 makes 17, which is level 1
            // again.
            resUtils.ApplyTransaction(new GameResourceTransaction(cara.relationShipPoints, -5), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal(0, model.gameResources.GetCurrentValue(cara.relationShipLevel.id));
            resUtils.ApplyTransaction(new GameResourceTransaction(cara.relationShipPoints, 10), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal(1, model.gameResources.GetCurrentValue(cara.relationShipLevel.id));
            // Reaching the same level again pays no second reward: cash stays 350 and no character
            // is marked as leveled up.
            Assert.Equal(350, Amount(2));
            Assert.Null(model.gameResources.RelationshipLeveledUpCharacterId);
        }

        // A romance character's lost level shows the level-down popup, not the level-up one.
        [Fact]
        public void ARomanceLevelLostShowsTheLevelDownPopup()
        {
            var manager = Manager();
            // The clothes library is registered, and the popup interface is mapped to
            // RomanceLevelDownPopup, so the popup the test asserts on can be resolved.
            ioc.RegisterSingelton<IClothesLibrary, ClothesLibrary>();
            ioc.Resolve<IResourceManager>().MapInterface<IRomanceLevelDownPopup, RomanceLevelDownPopup>();
            var cara = config.Characters.GetCharacterConfig("Cara");
            // Giving Cara a romantic interest puts her on the romance steps, set here to 10 and
            // 20.
            cara.romanticInterest = RomanticInterest.Woman;
            config.Game.relationshipLevelStepsRomance = new[] { 10, 20 };
            ioc.Resolve<GlobalViewModel>().SkipModeEnabled = true;
            manager.Init(new RelationshipSlideInPlayer().Inject(), new AppointmentSlideInPlayer().Inject());
            // Level 1 is reached in skip mode, so no popup opens for it. Skip mode then goes off
            // so that the level loss opens a popup.
            resUtils.ApplyTransaction(new GameResourceTransaction(cara.relationShipPoints, 12), TransactionBatchType.InGameWithoutDropItem);
            ioc.Resolve<GlobalViewModel>().SkipModeEnabled = false;

            // 12 − 5 = 7 points, which is below the first step of 10.
            resUtils.ApplyTransaction(new GameResourceTransaction(cara.relationShipPoints, -5), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal(0, model.gameResources.GetCurrentValue(cara.relationShipLevel.id));
            var popups = ioc.Resolve<PopUpManager>();
            Assert.True(popups.IsShown<IRomanceLevelDownPopup>());
            Assert.False(popups.IsShown<NewRomanceLevelPopup>());
        }
    }
}
