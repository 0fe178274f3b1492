/*
 * Builds the world the game tests share. The base constructor finds the data folder by climbing up
 * from the test binaries and fills a fresh IoC1 with the game's services. It then loads Config
 * from that folder, registers its collections as singletons and gives every quest one
 * accepted-state pin and an empty conversation collection, all before the global model is made and
 * initialised. Config.Init runs before its collections are registered, and the resource utilities
 * are initialised after the model they read. QuestTests plays the first story quest through
 * accept, activate, taps and collect. It also checks energy, clue pins, the shuffle, the accept
 * timer and its skip, and event triggers.
 */
using System;
using System.IO;
using FenbeVex.CheckpointSystem;
using FenbeVex.Commands.Startup;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.EventTriggerSystem;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CheckpointSystem.Helpers;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Game.StateMachines;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Utilities.TimeUtils;
using Hollywood.Configs;
using Hollywood.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The services and models as GameContext registers them and GameController fills them, on the configs of
    /// tests/Game.Tests/Data (read by Config.Init through the Resources loader).
    /// </summary>
    public abstract class GameWorldTest : EngineTest, IDisposable
    {
        /// <summary>
        /// Keeps the folder setting as it was, so the catch and Dispose can put it back.
        /// </summary>
        readonly string dataFolder = StandInSettings.DataFolder;
        protected readonly IoC1 ioc = new IoC1();
        protected readonly Config config;
        protected readonly GlobalModel model;
        protected readonly IResourceUtils resUtils;
        protected readonly IQuestUtilities questUtils;
        protected readonly ICommandExecutor executor;

        protected GameWorldTest()
        {
            try
            {
                // Climbs parent directories from the output folder until one contains the test
                // data.
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "tests/Game.Tests/Data"))) dir = dir.Parent;
                StandInSettings.DataFolder = Path.Combine(dir.FullName, "tests/Game.Tests/Data");
                ioc.SetContainer();
                ioc.RegisterSingelton<ILogger>(Debug.unityLogger);
                ioc.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>();
                ioc.RegisterSingelton(new TimeProviderModel());
                ioc.RegisterSingelton<ITimeProvider, FenbeVex.Utilities.TimeUtils.TimeProvider>();
                ioc.RegisterSingelton<IEventManager, EventManager>();
                ioc.RegisterSingelton<ILocalizationManager, LocalizationManager>();
                ioc.RegisterSingelton<ITrackingUtilities, TrackingUtilities>();
                // The tracking utilities are initialised here because Config.Init is handed them.
                ioc.Resolve<ITrackingUtilities>().Init();
                ioc.RegisterSingelton<Config, Config>();
                ioc.RegisterSingelton<GlobalModel, GlobalModel>();
                ioc.RegisterSingelton<GlobalViewModel, GlobalViewModel>();
                ioc.RegisterSingelton<LocationSystemUtils, LocationSystemUtils>();
                ioc.RegisterSingelton<IResourceUtils, ResourceUtils>();
                // The generator gets a fixed seed of 1, so quest randomness is the same on every
                // run.
                ioc.RegisterSingelton<IRandomGenerator>(new MZRandomGenerator(() => 1));
                ioc.RegisterSingelton<ICommandExecutor, CommandExecutor>();
                ioc.RegisterSingelton<IQuestUtilities, QuestUtilities>();
                ioc.RegisterSingelton<IGrindQuestUpdater, GrindQuestUpdater>();
                ioc.RegisterSingelton<RewardsSystemUtils, RewardsSystemUtils>();
                ioc.RegisterSingelton<ICheckpointHelper, CheckpointHelper>();
                new StateMachineServices().RegisterServices(ioc);
                new StateMachineHelperRegistration().RegisterServices(ioc);

                // Config.Init reads the data through a ResourceManager, and only after it are the
                // collections below available to register.
                config = ioc.Resolve<Config>();
                config.Init(new ResourceManager(), new ConfigUtility(), Debug.unityLogger, ioc.Resolve<ITrackingUtilities>(), ioc.Resolve<ITimeProvider>());
                ioc.RegisterSingelton<IGameResourceCollection>(config.GameResources);
                ioc.RegisterSingelton<GameConfig>(config.Game);
                ioc.RegisterSingelton<ICharacterCollectionConfig>(config.Characters);
                ioc.RegisterSingelton<LocationConfigCollection>(config.Locations);
                ioc.RegisterSingelton<IQuestCollectionConfig>(config.QuestCollection);
                ioc.RegisterSingelton<EventTriggersCollection>(config.EventTriggers);
                // The quests' scene objects and conversations come from bundles in the game; here each story quest
                // gets one task pin of two taps and no conversations.
                foreach (QuestConfig quest in config.QuestCollection.AllQuests)
                {
                    var objects = ScriptableObject.CreateInstance<QuestSceneObjectsCollection>();
                    var accepted = new QuestSceneObjects { state = QuestStateEnum.Accepted };
                    accepted.questTaskPins.Add(new QuestTaskPin { clickAmount = 2 });
                    objects.questSceneObjects.Add(accepted);
                    ((IQuestSceneObjectsCollection)quest).QuestSceneObjectsCollection = objects;
                    var conversations = ScriptableObject.CreateInstance<QuestConversationCollection>();
                    // Each conversation collection is named C followed by its quest's id.
                    conversations.name = "C" + quest.id;
                    conversations.conversations = new QuestConversations[0];
                    ((IConversationCollection)quest).ConversationCollection = conversations;
                }

                model = ioc.Resolve<GlobalModel>();
                // The model is set up in three calls: the container first, then empty sub-models,
                // then values from the configs.
                model.Init(ioc);
                model.InitEmptySubModels();
                model.InitModelConfigs();
                resUtils = ioc.Resolve<IResourceUtils>();
                // The resource utilities are initialised after the model they read from.
                resUtils.Init();
                questUtils = ioc.Resolve<IQuestUtilities>();
                executor = ioc.Resolve<ICommandExecutor>();
            }
            catch
            {
                // xUnit does not dispose a test whose constructor throws, so the folder is put
                // back here before the exception is rethrown.
                StandInSettings.DataFolder = dataFolder;
                throw;
            }
        }

        protected void FirstStart()
        {
            // The first-start command must succeed. Tests call this themselves, so some can start
            // without the starting resources.
            Assert.True(executor.Execute(new InitFirstGameStartCommand(model.user, model.locationsModel, model.playerImage)));
        }

        protected int Amount(int resourceId)
        {
            // Creates the user's entry for the id when it is missing, so any resource id can be
            // asked for.
            return model.gameResources.FindOrCreateUserGameResource(resourceId).amount;
        }

        /// <summary>
        /// Hides the base Dispose. Because this class lists IDisposable itself, disposal through
        /// the interface calls this method, which restores the folder and then runs the base
        /// cleanup.
        /// </summary>
        public new void Dispose()
        {
            StandInSettings.DataFolder = dataFolder;
            base.Dispose();
        }
    }

    public class QuestTests : GameWorldTest
    {
        QuestModel Story(int id)
        {
            // Finds the story quest's model through its config, looked up by id.
            return model.questsModel.StoryQuestModel.GetQuest(config.QuestCollection.GetQuestById(id));
        }

        // The first story quest, accepted and activated after the first start.
        QuestModel ActiveFirstQuest()
        {
            FirstStart();
            // Opens the next story quest, so quest 101 can be accepted. The result is not checked
            // here.
            questUtils.UpdateAvailableStoryQuest();
            QuestModel quest = Story(101);
            quest.Accept();
            quest.Activate();
            return quest;
        }

        // Plays the first story quest from Available to Finished: accepted, activated, its one pin tapped until
        // the energy it needs is spent.
        QuestModel PlayFirstQuest()
        {
            FirstStart();
            Assert.True(questUtils.UpdateAvailableStoryQuest());
            QuestModel quest = Story(101);
            Assert.Equal(QuestStateEnum.Available, quest.State);
            quest.Accept();
            Assert.Equal(QuestStateEnum.Accepted, quest.State);
            quest.Activate();
            Assert.Equal(QuestStateEnum.Active, quest.State);
            // Two taps match the pin's clickAmount of 2, which the base constructor set.
            for (int tap = 0; tap < 2; tap++)
            {
                Assert.True(executor.Execute(new ExecuteQuestTaskCommand(quest, 0, Vector3.zero, TaskPinType.Standard, null)));
            }
            return quest;
        }

        [Fact]
        public void QuestIsPlayedUntilItsEnergyIsSpentThenCollectedAndTheNextStoryQuestOpens()
        {
            QuestModel quest = PlayFirstQuest();
            Assert.Equal(QuestStateEnum.Finished, quest.State);
            // Two energy is spent (15 to 13), and cash rises from 300 to 302 during play.
            Assert.Equal(2, quest.vo.spentEnergy);
            Assert.Equal(13, resUtils.GetEnergy());
            // The completed task pays cash modifier x clicks.
            Assert.Equal(302, Amount(2));

            // Collect adds 50 cash (302 to 352), counts the completion and opens quest 102.
            quest.Collect();
            Assert.Equal(QuestStateEnum.Collected, quest.State);
            Assert.Equal(352, Amount(2));
            Assert.Equal(1, quest.vo.timesQuestCompleted);
            Assert.Equal(QuestStateEnum.Available, Story(102).State);
            // A second collect is refused: the quest is no longer Finished.
            quest.Collect();
            Assert.Equal(352, Amount(2));
        }

        [Fact]
        public void TapWithoutEnergyIsRefused()
        {
            QuestModel quest = ActiveFirstQuest();
            resUtils.SetEnergyValue(0);
            Assert.False(executor.Execute(new ExecuteQuestTaskCommand(quest, 0, Vector3.zero, TaskPinType.Standard, null)));
            Assert.Equal(0, quest.vo.spentEnergy);
        }

        [Fact]
        public void ATapOnAFullCluePinGrantsItsItemOnceAndCountsItsTaskOnce()
        {
            // Three pins, so the first one's task stays full when it completes; diamonds stand for the clue item.
            QuestConfig first = config.QuestCollection.GetQuestById(101);
            // Two more pins of two clicks each, plus an energy requirement of 6, keep the quest
            // active after three taps.
            first.GetQuestAcceptedSceneObjects().questTaskPins.Add(new QuestTaskPin { clickAmount = 2 });
            first.GetQuestAcceptedSceneObjects().questTaskPins.Add(new QuestTaskPin { clickAmount = 2 });
            first.energyRequired = 6;
            QuestModel quest = ActiveFirstQuest();
            GameResourceConfig clue = config.GameResources.GetGameResource(3);
            // Three taps on pin 0 with the clue grant the item once (20 to 21) and count the task
            // once, even though the third tap goes past the pin's two clicks.
            for (int tap = 0; tap < 3; tap++)
            {
                Assert.True(executor.Execute(new ExecuteQuestTaskCommand(quest, 0, Vector3.zero, TaskPinType.Standard, clue)));
            }
            Assert.Equal(21, Amount(3));
            Assert.Equal(1, quest.vo.completedTasks);
            Assert.Equal(QuestStateEnum.Active, quest.State);
        }

        [Fact]
        public void ATapOnTheCluePinAfterItsRewardStillCostsEnergy()
        {
            // The quest's one pin holds the clue: its task is rewarded on the second tap and starts over.
            QuestConfig first = config.QuestCollection.GetQuestById(101);
            GameResourceConfig clue = config.GameResources.GetGameResource(3);
            first.GetQuestAcceptedSceneObjects().questTaskPins[0].discoveryItem = clue;
            // With 4 energy required, three taps leave the quest active, so the third tap still
            // counts.
            first.energyRequired = 4;
            QuestModel quest = ActiveFirstQuest();
            for (int tap = 0; tap < 3; tap++)
            {
                Assert.True(executor.Execute(new ExecuteQuestTaskCommand(quest, 0, Vector3.zero, TaskPinType.Standard, clue)));
            }
            Assert.True(quest.vo.clueTaskRewarded);
            // Three taps cost three energy (15 to 12), even though the clue reward came on the
            // second tap.
            Assert.Equal(3, quest.vo.spentEnergy);
            Assert.Equal(12, resUtils.GetEnergy());
        }

        [Fact]
        public void ShuffledPinsMayKeepTheirPlace()
        {
            // The game's generator, seeded from the save: over twenty seeds two pins sometimes keep their order.
            int kept = 0;
            for (int seed = 0; seed < 20; seed++)
            {
                // Counts the seeds whose shuffle leaves 1 first. A count strictly between 0 and 20
                // means the order is neither always kept nor always changed.
                if (new MZRandomGenerator(() => seed).Shuffle(new[] { 1, 2 })[0] == 1) kept++;
            }
            Assert.InRange(kept, 1, 19);
        }

        [Fact]
        public void WaitTimerBlocksActivationUntilSkippedWithDiamonds()
        {
            PlayFirstQuest().Collect();
            QuestModel next = Story(102);
            next.Accept();
            // Accepting quest 102 starts a timer of about an hour. Activating before it runs out
            // leaves the quest Accepted.
            Assert.InRange(next.SecondsLeft(ioc.Resolve<ITimeProvider>()), 3500, 3600);
            next.Activate();
            Assert.Equal(QuestStateEnum.Accepted, next.State);

            // About 60 minutes left: the price of the first step above that.
            next.SkipQuestTimer();
            // 12 diamonds are spent (20 to 8) and the timer reads zero, so activation now works.
            Assert.Equal(20 - 12, Amount(3));
            Assert.Equal(0, next.SecondsLeft(ioc.Resolve<ITimeProvider>()));
            next.Activate();
            Assert.Equal(QuestStateEnum.Active, next.State);
        }

        // The repeatable quest cooldown popup's skip button pays the diamonds and ends the wait.
        [Fact]
        public void TheCooldownPopupsSkipButtonPaysDiamondsAndEndsTheWait()
        {
            PlayFirstQuest().Collect();
            QuestModel next = Story(102);
            next.Accept();
            ioc.RegisterSingelton<FenbeVex.UI.PopUpManager, FenbeVex.UI.PopUpManager>();
            // Builds the popup's object tree. A Button is put on the price button's object before
            // Init, the quest is set after Init, and invoking that Button's onClick stands in for
            // the tap.
            var go = EngineHost.Placeholder(typeof(Hollywood.Views.QuestsViews.Repeatable.RepeatableQuestDialogCooldown));
            var skip = go.GetComponentInChildren<Hollywood.Views.UI.ButtonWithPrice>().gameObject.AddComponent<UnityEngine.UI.Button>();
            var popup = go.GetComponent<Hollywood.Views.QuestsViews.Repeatable.RepeatableQuestDialogCooldown>();
            popup.Init();
            popup.Quest = next;

            skip.onClick.Invoke();
            Assert.Equal(20 - 12, Amount(3));
            Assert.Equal(0, next.SecondsLeft(ioc.Resolve<ITimeProvider>()));
        }

        [Fact]
        public void EventTriggerRunsOnceItsQuestIsCollected()
        {
            QuestModel quest = PlayFirstQuest();
            // Before collect, the AfterQ1 trigger does not run and the grind limit stays at 2.
            questUtils.CheckAndRunEventTriggers();
            Assert.DoesNotContain("AfterQ1", model.questsModel.executedEventTriggers);
            Assert.Equal(2, model.questsModel.activeGrindQuestsMaxAmount);

            quest.Collect();
            // Collecting runs the trigger, which raises the limit to 5.
            Assert.Equal(5, model.questsModel.activeGrindQuestsMaxAmount);
            // The limit is lowered and the check runs again. The value staying at 1, with a single
            // AfterQ1 entry, shows the trigger runs only once.
            model.questsModel.activeGrindQuestsMaxAmount = 1;
            questUtils.CheckAndRunEventTriggers();
            Assert.Equal(1, model.questsModel.activeGrindQuestsMaxAmount);
            Assert.Single(model.questsModel.executedEventTriggers, "AfterQ1");
        }
    }
}
