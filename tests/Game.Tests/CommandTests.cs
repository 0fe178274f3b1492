/*
 * Drives game commands and the state machine services against the world GameWorldTest builds, then
 * checks the global model. Each test goes through the command executor or a resolved helper, so
 * the whole command path is covered: checkpoint waiters and one-time rewards, an unlock element
 * that listens for a checkpoint, the first-start command, and a state machine loaded from
 * Resources that writes checkpoints as it moves between states. Only the first-start test calls
 * FirstStart. The other tests begin from the models the base constructor builds, without the
 * starting resources.
 */
using System.Reflection;
using FenbeVex.CheckpointSystem;
using FenbeVex.Core.UI;
using FenbeVex.EventTriggerSystem;
using FenbeVex.Game.CheckpointSystem.Helpers;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.Game.StateMachines;
using FenbeVex.LocationSystem;
using FenbeVex.StateMachines;
using NodeCanvas.StateMachines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Checkpoints, the first start and the scripted state machines, on the world GameWorldTest builds.
    /// </summary>
    public class CommandTests : GameWorldTest
    {
        [Fact]
        public void CheckpointWaitersRunOnceAndItsRewardIsPaidOnce()
        {
            // Intro has no step yet when the waiter is set, so the call returns false and keeps
            // the callback. Step 1 runs it. Step 2 must not run it again, which leaves the count
            // at 1.
            int passed = 0;
            Assert.False(ioc.Resolve<ICheckpointHelper>().ExecuteWhenCheckpointPassed("Intro", () => passed++));
            Assert.True(executor.Execute(new UpdateCheckpointCommand("Intro", 1)));
            Assert.True(executor.Execute(new UpdateCheckpointCommand("Intro", 2)));
            Assert.Equal(1, passed);
            Assert.True(model.checkpointModel.IsReached("Intro", 2));

            // The same reward is applied twice and the second command is refused. Resource 3
            // therefore holds a single payment, and the FirstReward checkpoint records that the
            // reward was given.
            var reward = config.TutorialRewardConfigCollection.Rewards[0];
            Assert.True(executor.Execute(new ApplyCheckpointRewardCommand(reward)));
            Assert.False(executor.Execute(new ApplyCheckpointRewardCommand(reward)));
            Assert.Equal(7, Amount(3));
            Assert.True(model.checkpointModel.IsReached("FirstReward", 1));
        }

        [Fact]
        public void AnUnlockElementWithTheTempDataUtilityShowsOnItsTempTriggersCheckpoint()
        {
            // Replaces the default unlock utility before the component exists, so the element
            // reads its temp trigger's checkpoint.
            ioc.Register<IEventTriggerUnlockUIUtility, TempDataEventTriggerUnlockUIUtility>();
            var trigger = ScriptableObject.CreateInstance<EventTriggerConfig>();
            trigger.checkpoint = new CheckpointVO("Intro", 1);
            var tempTrigger = ScriptableObject.CreateInstance<EventTriggerConfig>();
            tempTrigger.checkpoint = new CheckpointVO("TempIntro", 1);
            // The panel starts inactive so both private fields can be set through reflection
            // before Unity runs the component's enable logic on SetActive(true).
            var panel = new GameObject("middlePanel");
            panel.SetActive(false);
            var unlock = panel.AddComponent<EventTriggerUnlockUI>();
            typeof(EventTriggerUnlockUI).GetField("trigger", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(unlock, trigger);
            typeof(EventTriggerUnlockUI).GetField("tempTrigger", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(unlock, tempTrigger);
            panel.SetActive(true);
            // Zero scale is the hidden state: neither Intro nor TempIntro has been reached yet.
            Assert.Equal(Vector3.zero, panel.transform.localScale);

            // Only the temp trigger's checkpoint is passed. The element reaching scale one shows
            // that it follows TempIntro rather than its own trigger's Intro.
            Assert.True(executor.Execute(new UpdateCheckpointCommand("TempIntro", 1)));
            Assert.Equal(Vector3.one, panel.transform.localScale);
        }

        [Fact]
        public void FirstStartGivesTheStartingResourcesCharactersLocationsAndStory()
        {
            // Every expected value comes from the configs in the data folder, so changing that
            // data changes these expectations.
            FirstStart();
            Assert.Equal(15, resUtils.GetEnergy());
            Assert.Equal(300, Amount(2));
            Assert.Equal(20, Amount(3));
            Assert.Equal(CharacterState.Unlocked, model.user.GetCharacterState("Anna").state);
            Assert.Equal(CharacterState.Locked, model.user.GetCharacterState("Ben").state);
            LocationConfigCollection locations = config.Locations;
            Assert.Equal(LocationState.Unlocked, model.locationsModel.GetLocationState(locations.locations[0]).state);
            Assert.Equal(LocationState.Locked, model.locationsModel.GetLocationState(locations.locations[1]).state);
            Assert.Equal("Home", model.locationsModel.QuestCurrentLocationId);
            Assert.Equal(101, model.questsModel.StoryQuestModel.currentStoryQuestId);
        }

        [Fact]
        public void StateMachineFromDataRunsItsActionAndMovesOnWhenItsConditionHolds()
        {
            // The fsm.start checkpoint is reached before any tick, so instantiating must already
            // start the machine.
            var fsm = Resources.Load<FSM>("StateMachines/TestFSM");
            GameObject go = ioc.Resolve<IStateMachineHelper>().InstantiateStateMachine("Test", fsm, null);
            var owner = go.GetComponent<FSMController>();
            Assert.True(model.checkpointModel.IsReached("fsm.start", 1));

            // One tick leaves the machine in Start. It moves only after the go trigger fires and a
            // second tick runs.
            owner.UpdateBehaviour();
            Assert.Equal("Start", owner.currentRootStateName);
            ioc.Resolve<IStateMachineTriggers>().Trigger("go");
            owner.UpdateBehaviour();
            Assert.Equal("Done", owner.currentRootStateName);
            Assert.True(model.checkpointModel.IsReached("fsm.done", 1));
        }

        [Fact]
        public void TriggerHandlerRegisteredAgainWhileItRunsHearsTheNextFiring()
        {
            var triggers = ioc.Resolve<IStateMachineTriggers>();
            int fired = 0;
            System.Action handler = null;
            // The handler registers itself again while it is running. A count of 2 after two
            // firings shows the second firing calls it exactly once, neither zero times nor twice.
            handler = () => { fired++; triggers.SetOnTrigger("cancel", handler); };
            triggers.SetOnTrigger("cancel", handler);

            triggers.Trigger("cancel");
            triggers.Trigger("cancel");
            Assert.Equal(2, fired);
        }
    }
}
