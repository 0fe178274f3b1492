/*
 * Exercises the framework pieces one at a time on a private IoC1. The constructor makes it the
 * ambient container, so static helpers such as InjectableExtensions and event Dispatch resolve
 * from it. Each test registers only what it uses, and anything unregistered resolves to null. The
 * command tests share ExecutorOn, which registers the models the commands are injected with, then
 * resolves the executor and binds it to a state that counts flushes. The popup tests share
 * NewPopUpManager, which places a canvas, a resource manager and the manager itself in the
 * container and maps IOkPopUp to a concrete view.
 */
using System.Collections.Generic;
using FenbeVex.Core.StorageSystem;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's framework: the container as GameContext fills it, the event bus, the command
    /// executor and the popup manager.
    /// </summary>
    public class CoreTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty container.
        /// </summary>
        readonly IoC1 ioc = new IoC1();

        public CoreTests()
        {
            // Makes this container the one the static lookups reach, as the IContainer check in
            // UnmappedTypeResolvesToNullAndTheContainerResolvesItself confirms.
            ioc.SetContainer();
        }

        // --- Container ---

        [Fact]
        public void RegisterMakesANewObjectPerResolveInjectedWithTheSingleton()
        {
            // The time provider and its model are singletons, and each timer resolved per call is
            // injected with them.
            ioc.RegisterSingelton<ITimeProvider, TimeProvider>();
            ioc.RegisterSingelton(new TimeProviderModel());
            ioc.Register<ISimpleTimer, SimpleTimer>();

            ISimpleTimer first = ioc.Resolve<ISimpleTimer>();
            ISimpleTimer second = ioc.Resolve<ISimpleTimer>();
            // Two resolves give two distinct timers.
            Assert.NotSame(first, second);

            // A zero duration completes at once, through the injected time provider.
            int completed = 0;
            first.CompleteEvent += () => completed++;
            second.CompleteEvent += () => completed++;
            first.StartTimerFromDuration(0);
            second.StartTimerFromDuration(0);
            Assert.Equal(2, completed);
        }

        [Fact]
        public void SingletonRegisteredBeforeItsDependencyIsMadeOnceAndStillGetsIt()
        {
            // As GameContext runs it: the feature registers its storage, the lifecycle comes later,
            // then the feature is injected and initialised.
            KeyValueStorageFeature feature = new KeyValueStorageFeature();
            feature.RegisterServices(ioc);
            ApplicationLifecycle lifecycle = new ApplicationLifecycle();
            ioc.RegisterSingelton<IApplicationLifecycle>(lifecycle);
            ioc.Inject(feature);
            feature.Init();

            // Both resolves return the same storage. A pause dispatched on the lifecycle, which
            // was registered after the storage, clears the stored key, so the storage was wired to
            // that lifecycle.
            ISessionKeyValueStorage storage = ioc.Resolve<ISessionKeyValueStorage>();
            Assert.Same(storage, ioc.Resolve<ISessionKeyValueStorage>());
            storage.SetValue("seen", 1);
            lifecycle.DispatchOnPause(true);
            Assert.False(storage.ContainsKey("seen"));
        }

        [Fact]
        public void InheritedInjectMembersAreFilled()
        {
            // The logger is a singleton, so the instance subscribed to here is the same one
            // injected into the provider.
            ioc.RegisterSingelton<UnityEngine.ILogger, FenbeVex.Logging.MZLogger>();
            List<string> logged = new List<string>();
            ((FenbeVex.Logging.MZLogger)ioc.Resolve<UnityEngine.ILogger>()).OnMessageAdded += (message, trace, type) => logged.Add(message);

            // The logger is an [Inject] field of the base class BaseAnalyticsTrackingProvider.
            DummyAnalyticsTrackingProvider provider = new DummyAnalyticsTrackingProvider();
            ioc.Inject(provider);
            provider.StartSession();

            // The Start Session message arrives only if the inherited field was filled.
            Assert.Contains(logged, x => x.Contains("Start Session"));
        }

        [Fact]
        public void LaterRegistrationReplacesTheEarlierOne()
        {
            // The type mapping is then replaced by an instance registration, and Resolve returns
            // that instance.
            ioc.RegisterSingelton<IEventManager, EventManager>();
            EventManager second = new EventManager();
            ioc.RegisterSingelton<IEventManager>(second);
            Assert.Same(second, ioc.Resolve<IEventManager>());
        }

        [Fact]
        public void UnmappedTypeResolvesToNullAndTheContainerResolvesItself()
        {
            // Nothing is registered in this test, so Resolve gives null and TryToResolve reports
            // false.
            Assert.Null(ioc.Resolve<IEventManager>());
            Assert.False(InjectableExtensions.TryToResolve(out IEventManager missing));
            Assert.Same(ioc, InjectableExtensions.Resolve<IContainer>());
        }

        // --- Events ---

        [Fact]
        public void EventReachesTheListenersOfItsTypeOnlyUntilRemoved()
        {
            ioc.RegisterSingelton<IEventManager, EventManager>();
            IEventManager events = ioc.Resolve<IEventManager>();
            List<TimerEvent.TimerEventType> timers = new List<TimerEvent.TimerEventType>();
            int inputs = 0;
            // The delegate is kept in a variable so the same instance can be removed later.
            EventDelegate<TimerEvent> onTimer = e => timers.Add(e.type);
            events.AddListener(onTimer);
            events.AddListener<InputEvent>(e => inputs++);

            // Dispatch is called on the event itself and reaches the registered manager. The Skip
            // event sent after removal must not be recorded, and the InputEvent listener must see
            // neither event.
            new TimerEvent { type = TimerEvent.TimerEventType.Expired }.Dispatch();
            events.RemoveListener(onTimer);
            new TimerEvent { type = TimerEvent.TimerEventType.Skip }.Dispatch();

            Assert.Equal(new[] { TimerEvent.TimerEventType.Expired }, timers);
            Assert.Equal(0, inputs);
        }

        // --- Commands ---

        class SavedState : FenbeVex.Controller.IStateModel
        {
            /// <summary>
            /// Counts FlushChanges calls, so a test can tell whether the executor saved after a
            /// command.
            /// </summary>
            public int Flushes;
            public void FlushChanges() { Flushes++; }
            public string ToJson() { return "{}"; }
        }

        /// <summary>The checkpoint command, refused by an error; its Execute would write the checkpoint anyway.</summary>
        class RefusedCheckpointCommand : FenbeVex.CheckpointSystem.UpdateCheckpointCommand
        {
            /// <summary>
            /// Uses the base command's checkpoint name and step, so the refusal below comes only
            /// from the error list.
            /// </summary>
            public RefusedCheckpointCommand() : base("IntroSequence", 1) { }
            public override FenbeVex.IoC.Commands.CommandError[] ExecutionErrors
            {
                // A fresh, non-empty error array on every read. This is the only change from the
                // base command.
                get { return new[] { new FenbeVex.IoC.Commands.CommandError("refused") }; }
            }
        }

        FenbeVex.Controller.ICommandExecutor ExecutorOn(SavedState state)
        {
            // Registers the models these commands are injected with, then resolves the executor as
            // a singleton and binds it to the given state, which it flushes after a successful
            // command.
            ioc.RegisterSingelton<FenbeVex.CheckpointSystem.ICheckpointModel, FenbeVex.CheckpointSystem.CheckpointModel>();
            ioc.RegisterSingelton<FenbeVex.Audio.AudioModel, FenbeVex.Audio.AudioModel>();
            ioc.RegisterSingelton<FenbeVex.Controller.ICommandExecutor, FenbeVex.Controller.CommandExecutor>();
            FenbeVex.Controller.ICommandExecutor executor = ioc.Resolve<FenbeVex.Controller.ICommandExecutor>();
            executor.Init(state);
            return executor;
        }

        [Fact]
        public void CommandWithExecutionErrorsIsNotExecutedAndLeavesTheModel()
        {
            SavedState state = new SavedState();
            FenbeVex.Controller.ICommandExecutor executor = ExecutorOn(state);
            FenbeVex.CheckpointSystem.ICheckpointModel checkpoints = ioc.Resolve<FenbeVex.CheckpointSystem.ICheckpointModel>();

            // The refusal writes no checkpoint and triggers no flush.
            Assert.False(executor.Execute(new RefusedCheckpointCommand()));
            Assert.False(checkpoints.HasCheckpoint("IntroSequence"));
            Assert.Equal(0, state.Flushes);
        }

        [Fact]
        public void CommandThatSucceedsIsFlushedToTheSavedState()
        {
            SavedState state = new SavedState();
            FenbeVex.Controller.ICommandExecutor executor = ExecutorOn(state);

            // The executor injects the command's AudioModel before running it.
            Assert.True(executor.Execute(new FenbeVex.Audio.SaveAudioSettingsCommand(true, false, 1f, 0.5f)));
            // The model change and exactly one flush show that the command ran and was saved once.
            Assert.True(ioc.Resolve<FenbeVex.Audio.AudioModel>().MuteSound);
            Assert.Equal(1, state.Flushes);
        }

        // The popup manager under a UI canvas, with IOkPopUp mapped to the error popup.
        FenbeVex.UI.PopUpManager NewPopUpManager(out FenbeVex.UI.UICanvasView canvas)
        {
            // The canvas is registered before the manager is resolved, because shown popups end up
            // under it.
            canvas = new UnityEngine.GameObject("UICanvas", typeof(UnityEngine.RectTransform)).AddComponent<FenbeVex.UI.UICanvasView>();
            ioc.RegisterSingelton(canvas);
            ioc.RegisterSingelton<FenbeVex.ResourcesEngine.IResourceManager, FenbeVex.ResourcesEngine.ResourceManager>();
            ioc.RegisterSingelton<FenbeVex.UI.PopUpManager, FenbeVex.UI.PopUpManager>();
            // Mapping the interface to a concrete view is what lets Show<IOkPopUp> build one.
            ioc.Resolve<FenbeVex.ResourcesEngine.IResourceManager>().MapInterface<FenbeVex.Game.CommonUI.IOkPopUp, Hollywood.Views.ErrorConfirmPopup>();
            var popups = ioc.Resolve<FenbeVex.UI.PopUpManager>();
            popups.Init();
            return popups;
        }

        [Fact]
        public void PopUpManagerShowsThePopupAMappedInterfaceNamesAndHidesIt()
        {
            FenbeVex.UI.UICanvasView canvas;
            var popups = NewPopUpManager(out canvas);
            int hidden = 0;
            popups.OnHideUIView += v => hidden++;

            // Show returns the concrete ErrorConfirmPopup, placed under the canvas.
            var popup = popups.Show<FenbeVex.Game.CommonUI.IOkPopUp>(null, true, true, false, true);
            Assert.IsType<Hollywood.Views.ErrorConfirmPopup>(popup);
            Assert.True(popups.IsShown<FenbeVex.Game.CommonUI.IOkPopUp>());
            Assert.True(popup.transform.IsChildOf(canvas.transform));

            popups.Hide<FenbeVex.Game.CommonUI.IOkPopUp>();
            // Steps the engine host once so the destruction that Hide requests has run. The cast
            // to UnityEngine.Object uses Unity's equality, which reports a destroyed object as
            // null.
            UnityEngine.EngineHost.Step();
            Assert.False(popups.IsAnyPopupActive);
            Assert.Equal(1, hidden);
            Assert.True((UnityEngine.Object)popup == null);
        }

        [Fact]
        public void PopUpManagerLetsGoOfAClueDropWhenItsCollectEndsAndShowsTheNextPopup()
        {
            FenbeVex.UI.UICanvasView canvas;
            var popups = NewPopUpManager(out canvas);

            // As RewardDropItemsView shows a clue: an instance, then a popup that waits for it.
            var drop = new UnityEngine.GameObject("Drop", typeof(UnityEngine.RectTransform)).AddComponent<FenbeVex.UserResourceEngine.RewardDropDiscoveryItemView>();
            // The drop is shown as an instance, and WaitForOtherModalDialog makes the next popup
            // wait, so that popup is created inactive.
            popups.ShowInstance(drop);
            popups.WaitForOtherModalDialog();
            var next = popups.Show<FenbeVex.Game.CommonUI.IOkPopUp>(null, true, true, false, true);
            Assert.False(next.gameObject.activeSelf);

            // The end of its collect animation.
            drop.Collect();
            // After one step the drop is destroyed and the waiting popup becomes active.
            UnityEngine.EngineHost.Step();
            Assert.True((UnityEngine.Object)drop == null);
            Assert.True(next.gameObject.activeSelf);
            Assert.True(popups.IsPopupActive<FenbeVex.Game.CommonUI.IOkPopUp>());
        }

        // --- Shared screen ---

        class Feature : FenbeVex.Game.FeatureSynchronization.IFeatureOnTheScreen
        {
            /// <summary>
            /// OnFinish is never raised, so its accessors do nothing.
            /// </summary>
            public event System.Action<FenbeVex.Game.FeatureSynchronization.IFeatureOnTheScreen> OnFinish { add { } remove { } }
            public event System.Action<FenbeVex.Game.FeatureSynchronization.IFeatureOnTheScreen> OnActivate;
            public bool Visible { get; set; }
            /// <summary>
            /// Raises OnActivate for its listeners. The screen's response to this event is what
            /// marks this feature as the active one.
            /// </summary>
            public void Activate() { OnActivate(this); }
        }

        [Fact]
        public void TheActiveFeatureIsStillShownWhenTheSceneModeComesBackToNormal()
        {
            ioc.RegisterSingelton<FenbeVex.SceneSystem.IScenesManager, FenbeVex.Game.ScenesManager>();
            var activation = new FenbeVex.Game.FeatureSynchronization.FeatureActivationManager();
            // Inject fills the activation manager from the container, including the scenes manager
            // whose mode changes it reacts to.
            ioc.Inject(activation);
            Feature active = new Feature(), other = new Feature();
            activation.Screen.AddFeature(active);
            activation.Screen.AddFeature(other);
            active.Activate();

            var scenes = ioc.Resolve<FenbeVex.SceneSystem.IScenesManager>();
            // The mode goes to Decoration and back to Normal. Afterwards only the activated
            // feature is visible.
            scenes.CurrentSceneMode = FenbeVex.SceneSystem.SceneMode.Decoration;
            scenes.CurrentSceneMode = FenbeVex.SceneSystem.SceneMode.Normal;
            Assert.True(active.Visible);
            Assert.False(other.Visible);
        }
    }
}
