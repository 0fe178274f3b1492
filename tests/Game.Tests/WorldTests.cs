/*
 * Exercises the game's start-up world path: reading the startup config, running the asset bundle
 * updater (including an OTA download from a folder on disk reached by a file URI), and loading the
 * bundles so assets and scenes are served through the resource manager. xUnit builds a new
 * instance for each test, so the constructor's engine start and container registrations run fresh
 * every time. Each test then resolves the services it drives. RunUpdater must come before
 * LoadBundles, because the loading manager works from what the updater leaves in AssetBundleModel.
 * OtaServer writes the server files into a folder named "ota", and the StartupConfig it returns
 * points the updater at that folder.
 */
using System;
using System.IO;
using System.Reflection;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Configs;
using FenbeVex.Core.Network;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.Logging;
using FenbeVex.ResourcesEngine;
using FenbeVex.StorageSystem;
using FenbeVex.Utilities;
using Hollywood.Views.SceneViews;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start's world part: the startup config, the bundle update (with OTA from a local folder) and the bundles
    /// served through AssetBundleResourceManager, registered as GameContext registers them.
    /// </summary>
    public class WorldTests : EngineTest
    {
        /// <summary>
        /// One container per test instance, so singletons resolved in one test are not seen by
        /// another.
        /// </summary>
        readonly IoC1 ioc = new IoC1();
        /// <summary>
        /// Folder that plays the OTA server; OtaServer and the multi-config test write into it.
        /// </summary>
        readonly string server = Path.Combine(StandInSettings.Home, "ota");

        public WorldTests()
        {
            // Scene 2 is registered with an empty setup action and then started, so the tests run
            // with that scene active.
            EngineHost.RegisterScene(2, "WorldTest", () => { });
            EngineHost.Start(2);
            // The game keeps the streaming assets folder from its first use; other tests may have moved the data folder.
            AssetsLoadingConsts.STREAMING_ASSETS_PATH = AssetsLoadingConsts.START_UP_CONFIG_PATH = Application.streamingAssetsPath;
            // SetContainer comes before every registration below, which all go into this
            // container.
            ioc.SetContainer();
            ioc.RegisterSingelton<ILogger, MZLogger>();
            ioc.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>();
            ioc.RegisterSingelton<IMZPlayerPrefs, MZPlayerPrefs>();
            ioc.RegisterSingelton<FileStorageManager, FileStorageManager>();
            ioc.RegisterSingelton<ITransport, WWWTransport>();
            ioc.RegisterSingelton<StartupConfigModel, StartupConfigModel>();
            ioc.RegisterSingelton<ITrackingUtilities, TrackingUtilities>();
            // Tracking is resolved and initialised as soon as it is registered, before any of the
            // services registered after it are resolved.
            ioc.Resolve<ITrackingUtilities>().Init();
            ioc.RegisterSingelton<AssetBundleModel, AssetBundleModel>();
            ioc.RegisterSingelton<IResourceManager, AssetBundleResourceManager>();
            ioc.RegisterSingelton<IStartupConfigManager, ReleaseStartupConfigManager>();
            ioc.RegisterSingelton<IAssetBundleLoadingManager, AssetBundleLoadingManager>();
            // The updater and the force-update manager use Register rather than RegisterSingelton,
            // unlike the managers above.
            ioc.Register<IAssetBundleUpdaterManager, AssetBundleUpdaterManager>();
            // The updater utility is built by hand, injected with null, and registered as that
            // ready instance instead of a type.
            AssetBundleUpdaterUtility utility = new AssetBundleUpdaterUtility();
            utility.Inject(null);
            ioc.RegisterSingelton(utility);
            ioc.Register<IForceUpdateManager, ForceUpdateManager>();
        }

        // A scene view as the scene holds it: its serialized fields, and theirs, hold blank objects.
        static T View<T>() where T : Component
        {
            T view = new GameObject(typeof(T).Name).AddComponent<T>();
            // Depth 2 fills three levels: the view itself, the components in its fields, and
            // theirs, which get placeholders but are not searched further.
            Fill(view, 2);
            return view;
        }

        /// <summary>
        /// Fills a component's placeholders, then walks the fields each class declares, from the
        /// runtime type up to (but not including) MonoBehaviour, and recurses into every field
        /// holding a component. Components in UnityEngine namespaces, such as Transform or Image,
        /// are skipped. A null namespace counts as "", so it does not stop the walk.
        /// </summary>
        static void Fill(Component component, int depth)
        {
            Player.Scenes.FillPlaceholders(component);
            for (Type t = component.GetType(); depth > 0 && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // "as" yields null for non-component fields and empty references, and these
                    // are passed over.
                    Component child = f.GetValue(component) as Component;
                    if (child != null && !(child.GetType().Namespace ?? "").StartsWith("UnityEngine")) Fill(child, depth - 1);
                }
        }

        AssetLoadingView RunUpdater(StartupConfig config)
        {
            // The config is set before Init, so the updater works from it rather than from
            // whatever the model held before.
            ioc.Resolve<StartupConfigModel>().UsingStartupConfig = config;
            // The loading view as the player puts it in scene 1, from its data (with its bundle row prefab).
            AssetLoadingView view = UnityEngine.Object.Instantiate(Resources.Load<AssetLoadingView>("FenbeVex/AssetLoadingSystem/AssetLoadingView"));
            bool updated = false;
            // Init gets the completion callback and the loading view. The engine is then pumped
            // for up to 600 steps, and any logged errors form the failure message.
            ioc.Resolve<IAssetBundleUpdaterManager>().Init(() => updated = true, view);
            Assert.True(EngineHost.RunUntil(() => updated, 600), string.Join("\n", Errors));
            return view;
        }

        IResourceManager LoadBundles()
        {
            bool started = false;
            // No engine steps are run here, so the start callback has to fire within Init itself
            // for the assert to pass.
            ioc.Resolve<IAssetBundleLoadingManager>().Init(() => started = true);
            Assert.True(started);
            return ioc.Resolve<IResourceManager>();
        }

        // A local OTA server: otaconfig.json, a newer mzassets.json and a changed b_data_config.bundle.
        StartupConfig OtaServer(string version, string minCodeVersion)
        {
            // Only the Android folder is written; the other platform test shows this player reads
            // Android bundles.
            Directory.CreateDirectory(Path.Combine(server, "Android", "AssetBundles"));
            // Version and minimum code version are set per test; the app reports 1.0.0, so they
            // decide between a download, no download and a forced update.
            File.WriteAllText(Path.Combine(server, "Android", "otaconfig.json"), "{\"version\":{\"Number\":\"" + version +
                "\",\"MzAssetUrl\":\"mzassets.json\"},\"minCodeVersionNumber\":\"" + minCodeVersion + "\",\"otaEnabled\":true}");
            // The new list changes b_data_config's hash to "2" and keeps the location bundle at
            // hash "1".
            File.WriteAllText(Path.Combine(server, "Android", "mzassets.json"), "{\"version\":\"" + version + "\",\"files\":{" +
                "\"b_data_config.bundle\":{\"name\":\"b_data_config.bundle\",\"hash\":\"2\",\"size\":900}," +
                "\"b_location_wisterialanecds.bundle\":{\"name\":\"b_location_wisterialanecds.bundle\",\"hash\":\"1\",\"size\":512}}}");
            // Over 500 bytes, as the updater requires of a downloaded bundle.
            string messages = "{\"loading.title\":\"Loading v2\",\"padding\":\"" + new string('x', 600) + "\"}";
            // The bundle file is JSON: a file tree naming Data/Messages, and the text asset itself
            // holding the padded messages.
            File.WriteAllText(Path.Combine(server, "Android", "AssetBundles", "b_data_config.bundle"),
                "{\"assets\":[{\"name\":\"FileTree\",\"data\":[{\"path\":\"Data/Messages\",\"extension\":\".json\"}]}," +
                "{\"name\":\"Assets/HollywoodAssets/AssetBundleResources/Data/Messages.json\",\"type\":\"UnityEngine.TextAsset\",\"data\":" + messages + "}]}");
            string url = new Uri(server).AbsoluteUri;
            // Config and asset URLs are the same folder, where otaconfig.json, mzassets.json and
            // AssetBundles sit side by side.
            return new StartupConfig { name = "Ota", otaEnabled = true, otaUrl = url, otaAssetsUrl = url };
        }

        [Fact]
        public void StartupConfigIsReadFromStreamingAssetsAndHandedOn()
        {
            StartupConfigModel model = ioc.Resolve<StartupConfigModel>();
            // Counts change events, so the test can check the config is handed on exactly once.
            int changed = 0;
            model.startupConfigChanged += () => changed++;
            bool selected = false;
            ioc.Resolve<IStartupConfigManager>().Init(() => selected = true, View<ConfigLoadingView>());

            Assert.True(EngineHost.RunUntil(() => selected, 300));
            Assert.Equal(1, changed);
            Assert.Equal("Local", model.UsingStartupConfig.name);
            Assert.False(model.UsingStartupConfig.otaEnabled);
            // The shipped "Local" config points at a loopback server.
            Assert.StartsWith("http://127.0.0.1", model.UsingStartupConfig.serverUrl);
            // The chosen config also becomes LiveStartupConfig, as the same instance.
            Assert.Same(model.UsingStartupConfig, StartupConfig.LiveStartupConfig);
        }

        [Fact]
        public void SeveralStartupConfigsOfferAButtonEachAndTheClickedOneIsUsed()
        {
            Directory.CreateDirectory(server);
            File.WriteAllText(Path.Combine(server, "startupConfig.json"), "[{\"name\":\"Live\"},{\"name\":\"Staging\"}]");
            // Points the config path at a file holding two configs, so the manager offers one
            // button for each instead of choosing itself.
            AssetsLoadingConsts.START_UP_CONFIG_PATH = server;
            ConfigLoadingView view = View<ConfigLoadingView>();
            bool selected = false;
            ioc.Resolve<IStartupConfigManager>().Init(() => selected = true, view);

            // Waits for the two option rows; the asserts that follow report a timeout.
            EngineHost.RunUntil(() => view.transform.Find("optionsPanel").childCount == 2, 300);
            ConfigLoadingOptionView[] options = view.transform.Find("optionsPanel").GetComponentsInChildren<ConfigLoadingOptionView>();
            Assert.Equal(2, options.Length);
            // Nothing is chosen until a button is clicked.
            Assert.False(selected);

            // Clicking the second row picks "Staging", while LiveStartupConfig stays "Live" and
            // the view is deactivated.
            options[1].button.onClick.Invoke();
            Assert.True(selected);
            Assert.Equal("Staging", ioc.Resolve<StartupConfigModel>().UsingStartupConfig.name);
            Assert.Equal("Live", StartupConfig.LiveStartupConfig.name);
            Assert.False(view.Active);
        }

        [Fact]
        public void ShippedBundleListIsReadAndItsAssetsAreServed()
        {
            RunUpdater(new StartupConfig { name = "Local" });
            AssetBundleModel model = ioc.Resolve<AssetBundleModel>();
            Assert.Equal("1.0.0.1", model.UsingMZAssets.version);
            Assert.Null(model.CachedMZAssets);

            IResourceManager resources = LoadBundles();
            LocalizationConfig localization = resources.Load<LocalizationConfig>("Data/LocalizationConfig");
            Assert.Contains("loading.title", localization.Messages.text);
            Assert.NotNull(localization.NameMapping.list);
            // A GUID lookup returns the same instance as the path lookup.
            Assert.Same(localization, resources.LoadByGUID<LocalizationConfig>("localization-config"));
            // Two NameMappingConfig assets sit under "Data".
            Assert.Equal(2, resources.LoadAll<NameMappingConfig>("Data").Length);
            Assert.Equal("b_data_config.bundle", resources.GetAssetInfo("Messages").bundleName);
            // A prefab is found at its type's namespace path and instantiated.
            LocationTransitionView transition = resources.LoadAndInstantiate<LocationTransitionView>(null);
            Assert.True(transition != null && transition.gameObject.scene.IsValid());
            // Location bundles are opened for their file tree only, then left for the scene load.
            Assert.False(ioc.Resolve<IAssetBundleLoadingManager>().IsLoaded("b_location_wisterialanecds.bundle"));
        }

        [Fact]
        public void TheShippedBundlesAreLookedForInTheRunningPlatformsFolder()
        {
            // The platform setting alone decides the folder: iPhone maps to "iOS".
            StandInSettings.Platform = RuntimePlatform.IPhonePlayer;
            Assert.Equal(Application.streamingAssetsPath + "/iOS/AssetBundles", AssetsLoadingConsts.GetDefaultMZAssetPath());
            // A platform with no bundles of its own, as this player's, reads the Android ones.
            StandInSettings.Platform = RuntimePlatform.LinuxPlayer;
            Assert.Equal(Application.streamingAssetsPath + "/Android/AssetBundles", AssetsLoadingConsts.GetDefaultMZAssetPath());
        }

        [Fact]
        public void LocationSceneLoadsFromItsBundleAndASceneWithoutABundleFails()
        {
            RunUpdater(new StartupConfig { name = "Local" });
            IResourceManager resources = LoadBundles();
            // null means the callback has not run yet; true or false is the load result.
            bool? loaded = null;
            CoroutineExecutor.StartCoroutine(resources.LoadScene("WisteriaLaneCDS", ok => loaded = ok));
            Assert.True(EngineHost.RunUntil(() => loaded.HasValue, 30));
            Assert.True(loaded.Value);
            Assert.Equal("WisteriaLaneCDS", SceneManager.GetActiveScene().name);
            Assert.True(ioc.Resolve<IAssetBundleLoadingManager>().IsLoaded("b_location_wisterialanecds.bundle"));

            // Reset, so the wait below sees only the second load.
            loaded = null;
            CoroutineExecutor.StartCoroutine(resources.LoadScene("NoSuchStreet", ok => loaded = ok));
            Assert.True(EngineHost.RunUntil(() => loaded.HasValue, 30));
            Assert.False(loaded.Value);
            // A failed load leaves the earlier scene active.
            Assert.Equal("WisteriaLaneCDS", SceneManager.GetActiveScene().name);
            // The error is cleared, so the next load is not failed by it.
            Assert.Null(ioc.Resolve<IAssetBundleLoadingManager>().LoadingError);
        }

        [Fact]
        public void ADoorIconWithTheTempDataUtilityTakesItsTempLocation()
        {
            // The temp-data door utility is registered before the door is built, so the icon can
            // use it when activated.
            ioc.Register<Hollywood.Views.LocationSystem.IDoorIconViewUtility, Hollywood.Views.LocationSystem.TempDataDoorIconViewUtility>();
            var door = new GameObject("DoorBoutique");
            door.SetActive(false);
            var icon = door.AddComponent<Hollywood.Views.LocationSystem.DoorIconView>();
            icon.location = ScriptableObject.CreateInstance<FenbeVex.LocationSystem.LocationConfig>();
            var boutique = ScriptableObject.CreateInstance<FenbeVex.LocationSystem.LocationConfig>();
            // tempLocation is private, so it is set by reflection.
            typeof(Hollywood.Views.LocationSystem.DoorIconView).GetField("tempLocation", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(icon, boutique);

            door.SetActive(true);
            // After activation the icon's location is the temp one, replacing the config assigned
            // first.
            Assert.Same(boutique, icon.location);
        }

        [Fact]
        public void OtaDownloadsANewerBundleFromALocalFolderThatReplacesTheShippedOne()
        {
            AssetLoadingView view = RunUpdater(OtaServer("1.0.0.5", "1.0.0"));
            // The row text shows the bundle name without its "b_" prefix and ".bundle" suffix.
            Assert.Equal("Downloading data_config 0 kbs", view.transform.Find("downloadText").GetComponent<FenbeVex.UI.StandardText>().text);
            AssetBundleModel model = ioc.Resolve<AssetBundleModel>();
            Assert.Equal("1.0.0.5", model.CachedMZAssets.version);
            string cache = Path.Combine(ioc.Resolve<FileStorageManager>().DefaultPath, "AssetBundles");
            Assert.True(File.Exists(Path.Combine(cache, "b_data_config.bundle")));
            // The location bundle's hash is unchanged, and it is not in the cache, so only the
            // changed bundle is fetched.
            Assert.False(File.Exists(Path.Combine(cache, "b_location_wisterialanecds.bundle")));
            // The Temp download folder is gone after the update.
            Assert.False(Directory.Exists(Path.Combine(cache, "Temp")));

            // Data/Messages now resolves to the downloaded bundle's text.
            Assert.Contains("Loading v2", LoadBundles().Load<TextAsset>("Data/Messages").text);
        }

        [Fact]
        public void OtaConfigNoNewerThanTheAppDownloadsNothing()
        {
            // The cached OTA config is older than the server's, which equals the app's version: outdated, so no download.
            string cache = Path.Combine(ioc.Resolve<FileStorageManager>().DefaultPath, "AssetBundles");
            Directory.CreateDirectory(cache);
            // A cached config older than the server's is written first, so the updater has a
            // cached version to compare.
            File.WriteAllText(Path.Combine(cache, "otaconfig.json"), "{\"version\":{\"Number\":\"0.9.0\"},\"minCodeVersionNumber\":\"0.9.0\"}");
            RunUpdater(OtaServer("1.0.0", "1.0.0"));
            AssetBundleModel model = ioc.Resolve<AssetBundleModel>();
            Assert.False(model.newAssetVersionAvailable);
            Assert.Equal("1.0.0.1", model.CachedMZAssets.version);
            Assert.Contains("loading.title", LoadBundles().Load<TextAsset>("Data/Messages").text);
        }

        [Fact]
        public void MinCodeVersionAboveTheAppForcesAnUpdate()
        {
            // Minimum code version 2.0.0 is above the app's 1.0.0, so no bundles are offered.
            RunUpdater(OtaServer("2.0.0.1", "2.0.0"));
            Assert.False(ioc.Resolve<AssetBundleModel>().newAssetVersionAvailable);

            IForceUpdateManager forceUpdate = ioc.Resolve<IForceUpdateManager>();
            // Init runs after the updater and reads the minimum code version it fetched, flagging
            // a new app version.
            forceUpdate.Init();
            Assert.True(forceUpdate.NewVersion);
            Assert.Equal("2.0.0", forceUpdate.MinCodeVersion);
            Assert.Equal("1.0.0", forceUpdate.AppVersion);
        }
    }
}
