/*
 * xUnit tests for the romance flow. The constructor registers a resource manager, a random
 * generator and the romance system's services, loads the romance and dinner configs from
 * Resources, and sets Home as the current location after start. Tests walk Anna through the date
 * commands in the order trigger, pre-date, start, date and end, then trigger again with a complete
 * or fail transaction, checking points, breakup points and amounts. Run executes one state-machine
 * action by wrapping it in a one-state FSM with Anna on the blackboard.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.StateMachines;
using FenbeVex.ResourcesEngine;
using FenbeVex.RomanceSystem;
using FenbeVex.Utilities.RandomGenerators;
using Newtonsoft.Json;
using FenbeVex.StateMachines;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The romance date cycle, breakup points and relationship slots, with the services RomanceSystem registers and
    /// the romance configs of tests/Game.Tests/Data/Resources/Test/Romance.
    /// </summary>
    public class RomanceTests : GameWorldTest
    {
        /// <summary>
        /// romance is the model's own romanceModel, so the commands and the assertions see the same
        /// instance.
        /// </summary>
        readonly RomanceModel romance;
        readonly CharacterConfig anna;
        readonly RomanceDateConfig dinner;

        public RomanceTests()
        {
            ioc.RegisterSingelton<IResourceManager>(new ResourceManager());
            ioc.RegisterSingelton<IRandom, MZUnityRandomGenerator>();
            new RomanceSystem().RegisterServices(ioc);
            romance = model.romanceModel;
            romance.Config = Resources.Load<RomanceConfig>("Test/Romance/RomanceConfig");
            dinner = Resources.Load<RomanceDateConfig>("Test/Romance/Dinner");
            // Dinner is registered in DateConfigs under its id before the world starts.
            romance.DateConfigs[dinner.id] = dinner;
            anna = config.Characters.GetCharacterConfig("Anna");
            FirstStart();
            model.locationsModel.CurrentLocationId = "Home";
        }

        /// <summary>
        /// Runs the four commands of an accepted date in sequence and asserts that each succeeds.
        /// It returns Anna's character data, whose dateState is Date afterwards.
        /// </summary>
        RomanceCharacterData AcceptAndStartDate()
        {
            Assert.True(executor.Execute(new RomanceTriggerDateCommand(anna)));
            Assert.True(executor.Execute(new RomancePreDateCommand(anna, dinner)));
            Assert.True(executor.Execute(new RomanceStartDateCommand(anna)));
            Assert.True(executor.Execute(new RomanceDateCommand(anna, dinner)));
            return romance.GetCharacterData(anna.id);
        }

        /// <summary>
        /// Binds an action's character parameter to the blackboard variable "character", which Run
        /// fills with Anna.
        /// </summary>
        static readonly FSM.ParamData Character = new FSM.ParamData { name = "character", variable = "character" };

        // Runs one romance action as the state machines run it, with the character on the blackboard.
        GameObject Run(string action, FSM.ParamData parameter)
        {
            // The FSM is created in memory with a single state that holds the one action. A null
            // parameter gives that action no parameter list.
            var fsm = ScriptableObject.CreateInstance<FSM>();
            var task = new FSM.TaskData { type = action, parameters = parameter == null ? null : new List<FSM.ParamData> { parameter } };
            fsm.states.Add(new FSM.StateData { name = "Run", actions = new List<FSM.TaskData> { task } });
            // The blackboard dictionary supplies Anna under "character", the variable that the
            // Character parameter names.
            return ioc.Resolve<IStateMachineHelper>().InstantiateStateMachine("Romance", fsm, null, new Dictionary<string, object> { ["character"] = anna });
        }

        [Fact]
        public void RomanceSystemMakesTheStateMachineOfEachRomanceCharacterFromItsAsset()
        {
            Assert.True(executor.Execute(new RomanceTriggerDateCommand(anna)));
            var parameter = new FSM.ParamData { name = "characterMilestonesFSM", value = "Test/Romance/CharacterFSM" };
            // Triggering a date first makes Anna a romance character, and the init action is then
            // expected to create a child named Anna that runs the FSM loaded from the given path.
            Transform characterFsm = Run("InitRomanceSystemAction", parameter).transform.Find("Anna");
            Assert.NotNull(characterFsm);
            Assert.Same(anna, characterFsm.GetComponent<Blackboard>().GetValue<CharacterConfig>("character"));
            var owner = characterFsm.GetComponent<FSMController>();
            Assert.Equal("Idle", owner.currentRootStateName);
            // Calling the character only changes model state; the FSM moves from Idle to Called on
            // its next UpdateBehaviour.
            romance.CallCharacter(anna.id);
            owner.UpdateBehaviour();
            Assert.Equal("Called", owner.currentRootStateName);
        }

        [Fact]
        public void DateFromAcceptedToCompleteAddsItsPointsAndRewardsAndIsSaved()
        {
            var data = AcceptAndStartDate();
            Assert.Equal(RomanceDateState.Date, data.dateState);
            Assert.Equal("Dinner", data.dateId);
            var pins = data.dateData.waves[0].pins;
            // The first wave of the Dinner date has four pins.
            Assert.Equal(4, pins.Count);

            // After two pins are finished, the energy reads 13, two pins count as finished and the
            // date's points total 50.
            Assert.True(executor.Execute(new FinishRomancePinCommand(anna.id, 1, pins[0])));
            Assert.True(executor.Execute(new FinishRomancePinCommand(anna.id, 1, pins[1])));
            Assert.Equal(13, resUtils.GetEnergy());
            Assert.Equal(2, data.dateData.pinsFinished);
            Assert.Equal(50, data.dateData.points);

            Assert.True(executor.Execute(new RomanceEndDateCommand(anna)));
            Assert.Equal(RomanceDateState.EndDate, data.dateState);
            int cash = Amount(2);
            // Turns date progress into a whole percentage, rounding up, and passes it with the
            // complete transaction to the trigger command that closes the date.
            int points = Mathf.CeilToInt(romance.GetDateProgress(data.dateData.points) * 100f);
            Assert.True(executor.Execute(new RomanceTriggerDateCommand(anna, romance.Config.dateCompleteTransaction, points, 0)));

            // Completing the date adds 50 milestone points and 20 to the amount read beforehand.
            // It also returns the state to TriggerDate, resets the date points and marks the
            // tutorial complete.
            Assert.Equal(50, data.milestonePoints);
            Assert.Equal(cash + 20, Amount(2));
            Assert.Equal(RomanceDateState.TriggerDate, data.dateState);
            Assert.Equal(0, data.dateData.points);
            Assert.True(romance.TutorialModel.isComplete);
            // A Json.NET round trip shows that the milestone points and the date state survive
            // serialization.
            var saved = JsonConvert.DeserializeObject<RomanceModel>(JsonConvert.SerializeObject(romance)).GetCharacterData(anna.id);
            Assert.Equal(50, saved.milestonePoints);
            Assert.Equal(RomanceDateState.TriggerDate, saved.dateState);
        }

        [Fact]
        public void FailedDateAddsItsBreakupPointsAndOnlyTheFailReward()
        {
            var data = AcceptAndStartDate();
            // A freshly started date already has 400 breakup points.
            Assert.Equal(400, data.breakupPoints);
            romance.TutorialModel.isComplete = true;
            // With the tutorial complete and the timestamp at 0, ending the date records that its
            // time ran out.
            data.dateData.dateTimestamp = 0;
            Assert.True(executor.Execute(new RomanceEndDateCommand(anna)));
            Assert.True(data.dateTimeWasOver);

            // The action adds 100 breakup points, taking them from 400 to 500.
            Run("AddBreakupPointsWhenPlayerFailsToFinishDateAction", Character);
            Assert.Equal(500, data.breakupPoints);
            int cash = Amount(2);
            // The fail transaction pays 5, adds no milestone points and leaves the breakup points
            // at 500.
            Assert.True(executor.Execute(new RomanceTriggerDateCommand(anna, romance.Config.dateFailTransaction)));
            Assert.Equal(cash + 5, Amount(2));
            Assert.Equal(0, data.milestonePoints);
            Assert.Equal(500, data.breakupPoints);
        }

        [Fact]
        public void RelationshipSlotIsBoughtWithDiamondsAndRefusedWithoutThem()
        {
            Assert.Equal(20, Amount(3));
            Assert.Equal(1, romance.GetPurchasedRomanceSlots());
            // The first upgrade takes 15 of the 20 checked (20 - 15 = 5) and raises the slots from
            // 1 to 2. The second, with only 5 left, is refused and changes nothing.
            Run("UpgradeReleationshipSlotAction", null);
            Assert.Equal(2, romance.GetPurchasedRomanceSlots());
            Assert.Equal(5, Amount(3));
            Run("UpgradeReleationshipSlotAction", null);
            Assert.Equal(2, romance.GetPurchasedRomanceSlots());
            Assert.Equal(5, Amount(3));
        }
    }
}
