using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Assets.Hollywood.Views;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Controller;
using FenbeVex.Core.Migration;
using FenbeVex.Core.StorageSystem;
using FenbeVex.Core.Tasks;
using FenbeVex.Core.Utilities.Crypto;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Logging;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.ResourcesEngine;
using FenbeVex.StorageSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using Hollywood.Configs;
using Hollywood.Contexts;
using Hollywood.Models;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using ILogger = UnityEngine.ILogger;
using TimeProvider = FenbeVex.Utilities.TimeUtils.TimeProvider;

namespace Game.Tests
{
    /// <summary>
    /// The shell: GameContext filling the container on the start's path, and progress saved, loaded, restored
    /// from the backup and migrated through the program's StorageManager.
    /// </summary>
    public class ShellTests : EngineTest, IDisposable
    {
        readonly List<ISerialTaskQueue> queues = new List<ISerialTaskQueue>();
        readonly string dataFolder = StandInSettings.DataFolder;

        public ShellTests()
        {
            // The storage tests read their configs from the test data (Resources layout) through the game's plain ResourceManager.
            StandInSettings.DataFolder = Path.Combine(Path.GetDirectoryName(dataFolder), "tests", "Game.Tests", "data");
        }

        public new void Dispose()
        {
            queues.ForEach(q => q.Stop());
            StandInSettings.DataFolder = dataFolder;
            base.Dispose();
        }

        static string SaveFile(string name) { return Path.Combine(Application.persistentDataPath, name); }

        [Fact]
        public void StartPathFillsTheContainerWithGameContextServices()
        {
            StandInSettings.DataFolder = dataFolder;
            EngineHost.Start(0);
            Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameContext>() != null, 10));
            IContainer c = InjectableExtensions.GetContainer();
            queues.Add(c.Resolve<ISerialTaskQueue>());

            Assert.Same(c, c.Resolve<IContainer>());
            Assert.IsType<StorageManager>(c.Resolve<IStorageManager>());
            Assert.IsType<CommandExecutor>(c.Resolve<ICommandExecutor>());
            Assert.NotNull(c.Resolve<PopUpManager>());
            // Past the disk check, through the registrations after it, handed on to the startup config manager.
            Assert.NotNull(c.Resolve<ViewUtil>());
            Assert.IsType<ReleaseStartupConfigManager>(c.Resolve<IStartupConfigManager>());
        }

        // The services StorageManager uses, registered and started as GameContext does (the bundle resource manager
        // needs the bundles loaded, so the game's plain ResourceManager serves the data here).
        IContainer Boot()
        {
            var ioc = new IoC1();
            ioc.SetContainer();
            ioc.RegisterSingelton<ILogger, MZLogger>();
            ioc.RegisterSingelton<ITimeProvider, TimeProvider>();
            ioc.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>();
            ioc.RegisterSingelton<IUITaskQueue, UITaskQueue>();
            ioc.RegisterSingelton<ISerialTaskQueue, SerialTaskQueue>();
            ioc.RegisterSingelton<FileStorageManager, FileStorageManager>();
            ioc.RegisterSingelton<ITrackingUtilities, TrackingUtilities>();
            ioc.RegisterSingelton<StartupConfigModel, StartupConfigModel>();
            ioc.RegisterSingelton<ICrashReporter, CrashReporter>();
            ioc.RegisterSingelton<IResourceManager, ResourceManager>();
            ioc.RegisterSingelton<Config, Config>();
            ioc.RegisterSingelton<GlobalModel, GlobalModel>();
            ioc.RegisterSingelton<ICryptoEncoder>(AesEncoder.CreateAesEncoder("AES_KEY_PLACEHOLDER", "AES_IV_PLACEHOLDER"));
            ioc.RegisterSingelton<IStateHelper, StateHelper>();
            ioc.RegisterSingelton<IMigrationManagerFactory, MigrationManagerFactory>();
            ioc.RegisterSingelton<IStorageManager, StorageManager>();
            ioc.Resolve<IUITaskQueue>().Init();
            ioc.Resolve<ISerialTaskQueue>().Start();
            queues.Add(ioc.Resolve<ISerialTaskQueue>());
            ioc.Resolve<ICrashReporter>().Init(ioc.Resolve<ILogger>());
            ioc.Resolve<ITrackingUtilities>().Init();
            // As GameController does: the configs first, then the storage and its migration tasks.
            Config config = ioc.Resolve<Config>();
            config.Init(ioc.Resolve<IResourceManager>(), new ConfigUtility(), ioc.Resolve<ILogger>(), ioc.Resolve<ITrackingUtilities>(), ioc.Resolve<ITimeProvider>());
            ioc.RegisterSingelton<IQuestCollectionConfig>(config.QuestCollection);
            ioc.Resolve<IStorageManager>().Init();
            return ioc;
        }

        // The model as the game gets it on a first start: loaded through the storage, then its quest collections set up.
        static GlobalModel NewModel(IContainer c)
        {
            GlobalModel model = c.Resolve<GlobalModel>();
            model.Init(c);
            model.LoadModel();
            Pump(c, () => model.isLoaded);
            Config config = c.Resolve<Config>();
            model.questsModel.LoadData(c, config.QuestCollection, config.Seasons);
            return model;
        }

        // GameContext.Update ticks the time provider each frame, which drains the UI queue.
        static void Pump(IContainer c, Func<bool> done)
        {
            ITimeProvider time = c.Resolve<ITimeProvider>();
            for (int i = 0; i < 5000 && !done(); i++)
            {
                time.Update();
                Thread.Sleep(1);
            }
            Assert.True(done());
        }

        void Save(string playerName)
        {
            IContainer c = Boot();
            GlobalModel model = NewModel(c);
            model.user.PlayerName = playerName;
            string error = "pending";
            c.Resolve<IStorageManager>().Save(model, e => error = e);
            Pump(c, () => error != "pending");
            Assert.Null(error);
        }

        GlobalModel LoadOnNextStart()
        {
            IContainer c = Boot();
            GlobalModel loaded = null;
            c.Resolve<IStorageManager>().Load((e, m) => loaded = m);
            Pump(c, () => loaded != null);
            return loaded;
        }

        [Fact]
        public void ProgressIsSavedEncryptedWithABackupAndLoadedOnTheNextStart()
        {
            Save("Bree");

            byte[] main = File.ReadAllBytes(SaveFile(GlobalModel.modelFileName));
            Assert.DoesNotContain("Bree", Encoding.UTF8.GetString(main));
            Assert.Equal(main, File.ReadAllBytes(SaveFile(GlobalModel.modelBackupFileName)));
            Assert.Equal("Bree", LoadOnNextStart().user.PlayerName);
        }

        [Fact]
        public void DamagedMainFileIsReplacedByTheBackup()
        {
            Save("Lynette");
            File.WriteAllBytes(SaveFile(GlobalModel.modelFileName), new byte[] { 1, 2, 3 });

            Assert.Equal("Lynette", LoadOnNextStart().user.PlayerName);
        }

        [Fact]
        public void FirstStartGetsANewStateAtTheCurrentVersions()
        {
            GlobalModel model = LoadOnNextStart();

            Assert.Equal(6, model.stateVersion);
            Assert.Equal(1, model.dataVersion);
        }

        [Fact]
        public void OldSaveIsMigratedToTheCurrentVersion()
        {
            // A version 3 save, unencrypted as early versions wrote it, with the woods unlocked and the player in them.
            IContainer c = Boot();
            GlobalModel old = NewModel(c);
            old.stateVersion = 3;
            old.user.lastTimeStartedAt = 100;
            old.locationsModel.locationState["Woods_Int"] = new LocationStateWithMsg { state = LocationState.Unlocked };
            old.locationsModel.locationState["Woods_Ext"] = new LocationStateWithMsg { state = LocationState.Unlocked };
            old.locationsModel.QuestCurrentLocationId = "Woods_Int";
            File.WriteAllText(SaveFile(GlobalModel.modelFileName), JsonConvert.SerializeObject(old));

            GlobalModel loaded = null;
            c.Resolve<IStorageManager>().Load((e, m) => loaded = m);
            Pump(c, () => loaded != null);

            Assert.Equal(6, loaded.stateVersion);
            // 03 locks the woods and moves the player home, 04 shifts the timestamps by 8 hours.
            Assert.Equal(LocationState.Locked, loaded.locationsModel.locationState["Woods_Int"].state);
            Assert.Equal(LocationState.Locked, loaded.locationsModel.locationState["Woods_Ext"].state);
            Assert.Equal("WisteriaLaneCDS_Player_Int_EntryLivingRoom", loaded.locationsModel.QuestCurrentLocationId);
            Assert.Equal(100 + 28800, loaded.user.lastTimeStartedAt);
        }

        [Fact]
        public void VersionFiveSaveIsRaisedToThePlayerLevelOfItsUnlockedRewardLocation()
        {
            // The boutique is a level 3 reward, unlocked in a level 1 version 5 save.
            IContainer c = Boot();
            var boutique = ScriptableObject.CreateInstance<LocationConfig>();
            boutique.name = "Boutique";
            Resources.Load<FenbeVex.Configs.GameConfig>("Data/GameConfig").playerImageLevelUpRewards = new[] { new FenbeVex.RewadsSystem.PlayerImageLevelUpReward { level = 3, locationStateChanges = new[] { new LocationStateChange { config = boutique } } } };
            GlobalModel old = NewModel(c);
            old.stateVersion = 5;
            old.locationsModel.locationState["Boutique"] = new LocationStateWithMsg { state = LocationState.Unlocked };
            old.gameResources.SetValue((int)FenbeVex.Enums.GameResourceEnum.PlayerImage, 1);
            File.WriteAllText(SaveFile(GlobalModel.modelFileName), JsonConvert.SerializeObject(old));

            GlobalModel loaded = null;
            c.Resolve<IStorageManager>().Load((e, m) => loaded = m);
            Pump(c, () => loaded != null);

            Assert.Equal(6, loaded.stateVersion);
            Assert.Equal(3, loaded.gameResources.GetCurrentValue((int)FenbeVex.Enums.GameResourceEnum.PlayerImage));
        }

        [Fact]
        public void SaveThatCannotBeMigratedGivesANewStateAtTheCurrentVersion()
        {
            // Version 0 without its old game config (not in the test data) fails to migrate.
            IContainer c = Boot();
            File.WriteAllText(SaveFile(GlobalModel.modelFileName), "{\"stateVersion\": 0}");

            GlobalModel loaded = null;
            c.Resolve<IStorageManager>().Load((e, m) => loaded = m);
            Pump(c, () => loaded != null);

            Assert.Equal(6, loaded.stateVersion);
        }
    }
}
