/*
 * Drives two game systems end to end inside the engine loop. The behaviour-tree tests describe a
 * node canvas in compact form and let BehaviorTreeCanavs turn it into nodes. They run the root,
 * pump frames until its callback reports a state, then read each node's State to see which
 * branches ran. The click-recorder test registers the recorder's dependencies, records one click
 * through dispatched events, and plays it back until the recorded button's listener fires.
 */
using System.Collections.Generic;
using FenbeVex.BehaviorTree;
using FenbeVex.ClickRecorderSystem;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Behaviour trees read from a node canvas and run as BehaviorTreeCanavs sets them up (the demo's container
    /// with its coroutine executor).
    /// </summary>
    public class BehaviorTreeTests : EngineTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh container with
        /// CoroutineExecutor registered before Tree builds anything.
        /// </summary>
        public BehaviorTreeTests()
        {
            var ioc = new IoC1();
            ioc.SetContainer();
            ioc.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>(true);
        }

        // A node of the canvas: its type, the nodes its output feeds in order, and an action's result.
        static LegacyNodeCanvas.NodeData N(string type, string result, params int[] next)
        {
            var values = new List<LegacyNodeCanvas.ValueData>();
            // Only actions pass a result, and it is stored inside quote marks, so Failed becomes
            // the text "Failed" with its quotes; a null result leaves the value list empty, as for
            // the composite nodes.
            if (result != null) values.Add(new LegacyNodeCanvas.ValueData { name = "resultState", value = "\"" + result + "\"" });
            // next holds indices into the list given to Tree, in output order; the tests read
            // N("SequenceNode", null, 2, 3) as a sequence over node 2, then node 3.
            return new LegacyNodeCanvas.NodeData { type = type, next = new List<int>(next), values = values };
        }

        static List<BehaviorNode> Tree(params LegacyNodeCanvas.NodeData[] data)
        {
            var canvas = ScriptableObject.CreateInstance<LegacyNodeCanvas>();
            canvas.nodeData = new List<LegacyNodeCanvas.NodeData>(data);
            var tree = new BehaviorTreeCanavs();
            tree.Delay = 0f;
            tree.Init(canvas);
            // The tests index the returned list the same way as the data they passed, so element 0
            // is the root and element k is the node built from the k-th NodeData.
            return canvas.nodes.ConvertAll(n => (BehaviorNode)n);
        }

        static BehaviorState Run(BehaviorNode root)
        {
            BehaviorState? result = null;
            root.Run(s => result = s);
            // RunUntil pumps engine frames until the callback has set result, with a limit of 1000
            // given here; the assert fails if that limit is reached, so result.Value is never read
            // while it is null.
            Assert.True(EngineHost.RunUntil(() => result != null, 1000));
            return result.Value;
        }

        [Fact]
        public void SelectorMovesPastAFailedSequenceToTheNextChild()
        {
            var nodes = Tree(N("SelectorNode", null, 1, 4), N("SequenceNode", null, 2, 3),
                N("DemoActionNode", "Succeded"), N("DemoActionNode", "Failed"), N("DemoActionNode", "Succeded"));

            // Sequence 1 runs 2 (Succeded), then 3 (Failed), and fails. Selector 0 then moves to
            // 4, which succeeds, so the selector succeeds.
            Assert.Equal(BehaviorState.Succeded, Run(nodes[0]));
            Assert.Equal(BehaviorState.Failed, nodes[1].State);
            Assert.Equal(BehaviorState.Succeded, nodes[4].State);
        }

        [Fact]
        public void SequenceSucceedsOnlyWhenEveryChildDoesAndSelectorFailsWhenAllFail()
        {
            var sequence = Tree(N("SequenceNode", null, 1, 2), N("DemoActionNode", "Succeded"), N("DemoActionNode", "Succeded"));
            Assert.Equal(BehaviorState.Succeded, Run(sequence[0]));

            var selector = Tree(N("SelectorNode", null, 1, 2), N("DemoActionNode", "Failed"),
                N("SequenceNode", null, 3, 4), N("DemoActionNode", "Failed"), N("DemoActionNode", "Succeded"));
            Assert.Equal(BehaviorState.Failed, Run(selector[0]));
            // The sequence stopped at its first failure: the last action never ran.
            Assert.Equal(BehaviorState.Visiting, selector[4].State);
        }

        [Fact]
        public void ConditionRunsOneBranchAndReportsItsResult()
        {
            var nodes = Tree(N("DemoConditionNode", null, 1, 2), N("DemoActionNode", "Succeded"), N("DemoActionNode", "Failed"));
            var seen = new HashSet<BehaviorState>();
            // The condition's outcome is expected to differ between runs, so the loop repeats up
            // to 64 times until both results have been seen; the assert after it fails if one
            // never appears.
            for (int i = 0; i < 64 && seen.Count < 2; i++)
            {
                // States are reset before each pass, so the untouched-branch check below sees only
                // this run and not a branch set by an earlier one.
                nodes.ForEach(n => n.State = BehaviorState.Visiting);
                BehaviorState result = Run(nodes[0]);
                seen.Add(result);
                // True runs the first output, false the second; the other branch stays untouched.
                bool first = result == BehaviorState.Succeded;
                Assert.Equal(result, (first ? nodes[1] : nodes[2]).State);
                Assert.Equal(BehaviorState.Visiting, (first ? nodes[2] : nodes[1]).State);
                Assert.Equal(result, nodes[0].State);
            }
            Assert.Equal(2, seen.Count);
        }
    }

    /// <summary>
    /// The click recorder set going by its own events: a recording of one click, saved, then played back.
    /// </summary>
    public class ClickRecorderTests : GameWorldTest
    {
        static void Send(ClickRecorderEventType type, GameObject clicked)
        {
            new ClickRecorderEvent { type = type, clickedObject = clicked }.Dispatch();
        }

        [Fact]
        public void RecordedClickIsSavedAndPlayedBackOnTheSameButton()
        {
            ioc.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>();
            ioc.RegisterSingelton<ClickRecorderViewModel, ClickRecorderViewModel>();
            ioc.RegisterSingelton<FileStorageManager, FileStorageManager>();
            ioc.RegisterSingelton<IResourceManager, ResourceManager>();
            ioc.RegisterSingelton(new GameObject("UICanvas", typeof(RectTransform), typeof(Canvas)).AddComponent<UICanvasView>());
            // The pointer prefab's image, which the prefab holds besides its view.
            Resources.Load<GameObject>("Hollywood/Views/UI/ClickRecorderPointer").AddComponent<Image>();
            ioc.RegisterSingelton<IClickRecorderManager, ClickRecorderManager>();
            IClickRecorderManager recorder = ioc.Resolve<IClickRecorderManager>();
            // Init runs after all its dependencies are registered and before any event is sent.
            recorder.Init();
            ClickRecorderViewModel recording = ioc.Resolve<ClickRecorderViewModel>();

            int clicks = 0;
            Button button = new GameObject("RecordedButton", typeof(RectTransform)).AddComponent<Button>();
            button.onClick.AddListener(() => clicks++);

            Send(ClickRecorderEventType.RecordButtonClicked, null);
            Assert.Equal(ClickRecorderState.Recording, recording.state);
            Send(ClickRecorderEventType.RecordClick, button.gameObject);
            Send(ClickRecorderEventType.RecordButtonClicked, null);
            Assert.Equal(ClickRecorderState.Idle, recording.state);
            RecorderItem item = Assert.Single(recording.savedItems);
            Assert.Equal("RecordedButton", Assert.Single(Assert.Single(item.clickItems).parents).name);
            // Recording only notes the click; the button's listener has not run.
            Assert.Equal(0, clicks);

            // Set to the item's own start time first, so the check after PlayRecordItem shows that
            // starting playback cleared it.
            model.clickRecorderModel.currentPlayingItemStartTime = item.startTime;
            recorder.PlayRecordItem(item.startTime);
            Assert.Equal(ClickRecorderState.Playing, recording.state);
            // Cleared so a reload does not start the same replay again.
            Assert.Equal(0, model.clickRecorderModel.currentPlayingItemStartTime);
            // The replay presses the button on later frames, so frames are pumped until the
            // listener has run once, within the limit of 100000.
            Assert.True(EngineHost.RunUntil(() => clicks == 1, 100000));
        }
    }
}
