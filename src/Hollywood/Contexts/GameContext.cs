/*
 * Builds the game's service container and then drives startup as a chain of callbacks. Configure
 * registers the services, checks free disk space and hands ConfigIsSelected to the startup config
 * manager. Each later step passes the next step as its completion callback: ConfigIsSelected, then
 * BundlesAreUpdated, then StartGame, then GameInitializedHandler. Any error popup sets
 * errorHappened, and StartGame checks it before the game controller is initialised. Unity log and
 * lifecycle callbacks are forwarded to the logger, the tracking session, the ApplicationLifecycle
 * dispatcher and the storage manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Hollywood.Views;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using Hollywood.Configs;
using Hollywood.Controllers;
using Hollywood.Managers;
using Hollywood.Models;
using Hollywood.Views;
using Hollywood.Views.DialogSystemViews;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.IntroSystem;
using Hollywood.Views.LocationSystem;
using Hollywood.Views.PlayerImageViews;
using Hollywood.Views.QuestsViews;
using Hollywood.Views.QuestsViews.Repeatable;
using Hollywood.Views.QuestsViews.Rewards;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using Hollywood.Views.QuestsViews.Tasks;
using Hollywood.Views.Relationship;
using Hollywood.Views.Relationship.RelationshipTab;
using Hollywood.Views.RomanceViews;
using Hollywood.Views.Sidebar;
using Hollywood.Views.StoreViews;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Audio;
using FenbeVex.BotSystem;
using FenbeVex.ClickRecorderSystem;
using FenbeVex.Common;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.Migration;
using FenbeVex.Core.Network;
using FenbeVex.Core.Notifications.LocalNotifications;
using FenbeVex.Core.Notifications.PushNotifications;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Facebook.Settings;
using FenbeVex.Core.Social.Impl.Auth;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Notifications;
using FenbeVex.Core.StorageSystem;
using FenbeVex.Core.Store;
using FenbeVex.Core.Store.Prices;
using FenbeVex.Core.Tasks;
using FenbeVex.Core.UI;
using FenbeVex.Core.UI.Text;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Crypto;
using FenbeVex.DialogEngine;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.BackButton;
using FenbeVex.Game.Characters;
using FenbeVex.Game.CheckpointSystem.Helpers;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Clues;
using FenbeVex.Game.CommonUI;
using FenbeVex.Game.Localization;
using FenbeVex.Game.QuestEngine;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities.Visual;
using FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours;
using FenbeVex.Game.QuestSystem.Utilities.Visual.Models;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.Game.TipMessagesSystem;
using FenbeVex.GameLifecycle;
using FenbeVex.GameResourceSystem;
using FenbeVex.Graphic.PhotoBoothItems;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LanguageSystem;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.Logging;
using FenbeVex.QuateVel.View;
using FenbeVex.NavigationSystem;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RelationshipSystem;
using FenbeVex.ReminderSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.RomanceSystem;
using FenbeVex.SceneSystem;
using FenbeVex.StorageSystem;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.Utilities.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using ILogger = UnityEngine.ILogger;
using TimeProvider = FenbeVex.Utilities.TimeUtils.TimeProvider;

namespace Hollywood.Contexts
{
    /// <summary>
    /// Serves both as the container configurer, through the Configure override, and as the scene
    /// object that receives Unity messages such as Update, OnApplicationPause and
    /// OnApplicationQuit, so it also forwards frame ticks and lifecycle events.
    /// </summary>
    public class GameContext : AbstractContext, Injectable
    {
        /// <summary>
        /// Registered in the container as an instance, so every service that resolves
        /// GameCanvasView gets this scene object; its transform is also the parent of every error
        /// and preloader report popup created here.
        /// </summary>
        [SerializeField]
        private GameCanvasView gameCanvasView;

        [SerializeField]
        private GameUIPanelView gameUIPanelView;

        [SerializeField]
        private UICanvasView uiCanvasView;

        [SerializeField]
        private LoadingPanelView loadingPanelView;

        [SerializeField]
        private EpisodePanelView episodePanelView;

        [SerializeField]
        private WorldUICanvasView worldUICanvasView;

        [SerializeField]
        private CameraView cameraView;

        /// <summary>
        /// Prefab copied once for each call to ShowErrorMessage; the same type is what HandleError
        /// searches the scene for, to avoid stacking error popups.
        /// </summary>
        [SerializeField]
        private PreloaderErrorConfirmPopup errorConfirmPopupPrefab;

        /// <summary>
        /// Used only by ReportHandler while gameIsLoaded is false; after loading, the report popup
        /// comes from PopUpManager instead.
        /// </summary>
        [SerializeField]
        private PreloaderSendReportPopup sendReportPopup;

        [SerializeField]
        private AssetLoadingView assetLoadingView;

        /// <summary>
        /// May be unassigned; SetConfigLoadingViewActive and GameInitializedHandler both null-check
        /// it before use.
        /// </summary>
        [SerializeField]
        private ConfigLoadingView configLoadingView;

        [SerializeField]
        private VisualEffectsView visualEffectsView;

        /// <summary>
        /// Handed to gameController.Init in StartGame; it is not used anywhere else in this class.
        /// </summary>
        [SerializeField]
        private TMP_FontAsset mainFont;

        /// <summary>
        /// 5 * 1024 * 1024 = 5242880; the check uses a strict less-than, so a reading of 5242879
        /// fails and a reading of exactly 5242880 passes.
        /// </summary>
        private const ulong MinFreeDiskspace = 5242880; // 5 MB

        /// <summary>
        /// Written by ExecuteNotEnoughMemoryCheck; once it is true, resuming from pause no longer
        /// repeats the disk check.
        /// </summary>
        protected bool notEnoughMemory;

        private IGameController gameController;
        private ITimeProvider timeProvider;
        private ApplicationLifecycle applicationLifecycle;
        private IContainer container;
        /// <summary>
        /// Set only in GameInitializedHandler; ReportHandler reads it to pick the in-game report
        /// popup or the preloader one.
        /// </summary>
        private bool gameIsLoaded;
        /// <summary>
        /// Set by ShowErrorMessage whenever any error or blocking popup is shown; StartGame returns
        /// early while it is true, so the load chain stops before the game controller is
        /// initialised.
        /// </summary>
        private bool errorHappened = false;
        private Stopwatch loadOverallStopwatch;
        private ILogger logger;
        private ITrackingUtilities tracking;
        /// <summary>
        /// Starts true and is overwritten on every OnApplicationPause; ChangeSession reads it to
        /// start or stop the tracking session.
        /// </summary>
        private bool isPaused = true;

        /// <summary>
        /// To load scene when app starts
        /// </summary>
        public string startSceneName
        {
            // Read only by StartGame, which passes it to gameController.Init, so a value set after
            // asset bundle loading finishes has no effect.
            private get;
            set;
        }

        /// <summary>
        /// Order matters throughout: the logger and time provider come first so later steps can
        /// log, the task queues are started before the store bridge receives one, IResourceManager
        /// is registered before MapPrefabs resolves it, and the startup config manager is started
        /// last so all services exist when ConfigIsSelected runs.
        /// </summary>
        public override void Configure(IContainer container)
        {
            this.container = container;
            // With vSync off, the targetFrameRate of 30 set in GameInitializedHandler takes
            // effect, because Unity ignores targetFrameRate while vSyncCount is non-zero.
            QualitySettings.vSyncCount = 0;

            container.RegisterSingelton<ILogger, MZLogger>();
            // The resolved logger is cast to MZLogger to subscribe HandleError to its messages, so
            // error and exception entries logged through it can open the reload popup.
            logger = this.Resolve<ILogger>();
            (logger as MZLogger).OnMessageAdded += HandleError;

            container.RegisterSingelton<ITimeProvider, TimeProvider>();
            timeProvider = this.Resolve<ITimeProvider>();
            // The stopwatch is started before the first LogTime call, which gives each later
            // LogTime entry an elapsed-time reference.
            timeProvider.Stopwatch.Start();
            timeProvider.LogTime("GameContext: Services registration Start!");
            assetLoadingView.Init0();
            // Kept hidden until the startup config manager, which receives this view in the final
            // step of Configure, drives it.
            SetConfigLoadingViewActive(false);
            // Kept in a field as well as registered, so OnApplicationPause and OnApplicationQuit
            // can dispatch to it without resolving it from the container.
            applicationLifecycle = new ApplicationLifecycle();
            container.RegisterSingelton<IApplicationLifecycle>(applicationLifecycle);
            container.Register<ISimpleTimer, SimpleTimer>();

            // Unity raises this event for log messages from any thread, so OnLogCallback can run
            // off the main thread; the handler is removed again on quit, on reload and when the
            // preloader report popup opens.
            Application.logMessageReceivedThreaded += OnLogCallback;

            // The serialized scene views are registered as ready-made instances rather than by
            // type, so the container hands out these objects instead of constructing new ones.
            container.RegisterSingelton(gameCanvasView);
            container.RegisterSingelton(gameUIPanelView);
            container.RegisterSingelton(uiCanvasView);
            container.RegisterSingelton(loadingPanelView);
            container.RegisterSingelton(episodePanelView);
            container.RegisterSingelton(worldUICanvasView);
            container.RegisterSingelton(cameraView);
            container.RegisterSingelton(assetLoadingView);
            container.RegisterSingelton(visualEffectsView);

            container.RegisterSingelton<ITween, Tween>();
            container.RegisterSingelton<IEventManager, EventManager>();
            container.RegisterSingelton<ILocalizationManager, LocalizationManager>();
            container.RegisterSingelton<IGameLocalizationManager, GameLocalizationManager>();
            container.Register<ITimeFormatter, TimeFormatter>();

            container.RegisterSingelton<IUITaskQueue, UITaskQueue>();
            container.RegisterSingelton<ISerialTaskQueue, SerialTaskQueue>();

            container.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>();
            container.RegisterSingelton<IMZPlayerPrefs, MZPlayerPrefs>();
            container.RegisterSingelton<FileStorageManager, FileStorageManager>();

            container.RegisterSingelton<ITransport, WWWTransport>();
            container.RegisterSingelton<StartupConfigModel, StartupConfigModel>();

            container.RegisterSingelton<ITrackingUtilities, TrackingUtilities>();

            container.RegisterSingelton<ICrashReporter, CrashReporter>();

            container.RegisterSingelton<AspectRatioUtils, AspectRatioUtils>();

            container.RegisterSingelton<AssetBundleModel, AssetBundleModel>();

            container.RegisterSingelton<IBotPlayerController, Bot2PlayerController>();

            container.RegisterSingelton<IWidgetManager, WidgetManager>();

            container.RegisterSingelton<Config, Config>();

            container.RegisterSingelton<IQuestsStateManager, QuestsStateManager>();

            container.RegisterSingelton<AudioManager, AudioManager>();

            container.RegisterSingelton<InputManager, InputManager>();

            container.RegisterSingelton<IGameController, GameController>();

            container.RegisterSingelton<AudioController, AudioController>();
            container.RegisterSingelton<ISocialNotificationsModel, SocialNotificationsModel>();
            container.RegisterSingelton<LocalNotificationsInGameManager, LocalNotificationsInGameManager>();

            container.RegisterSingelton<ICameraManager, CameraManager>();
            container.RegisterSingelton<DefaultCharacterManager, DefaultCharacterManager>();
            container.RegisterSingelton<IScenesManager, ScenesManager>();
            container.RegisterSingelton<PopUpManager, PopUpManager>();

            container.RegisterSingelton<GlobalModel, GlobalModel>();
            container.RegisterSingelton<GlobalViewModel, GlobalViewModel>();

            container.RegisterSingelton<ShowQuestActiveWindowBehaviour, ShowQuestActiveWindowBehaviour>();
            container.RegisterSingelton<LocationSystemUtils, LocationSystemUtils>();
            container.RegisterSingelton<IResourceUtils, ResourceUtils>();

            container.RegisterSingelton<PlayerImageShopMediator, PlayerImageShopMediator>();

            container.RegisterSingelton<IGameResourcesViewModel, GameResourcesViewModel>();
            container.RegisterSingelton<IClothesLibrary, ClothesLibrary>();
            container.RegisterSingelton<IColorsLibrary, ColorsLibrary>();
            container.RegisterSingelton<IClothesCategoriesLibrary, ClothesCategoriesLibrary>();
            container.RegisterSingelton<IDressUpHelper, DressUpHelper>();
            container.RegisterSingelton<IDressUpRestrictions, DressUpRestrictions>();
            container.RegisterSingelton<IWearRandomClothes, WearRandomClothes>();
            container.RegisterSingelton<ICharacterFactory, CharacterFactory>();
            container.RegisterSingelton<IPhotoBoothFactory, PhotoBoothFactory>();
            container.RegisterSingelton<IPhotoCache, PhotoCache>();

            container.RegisterSingelton<IActivatioHelper, ActivationHelper>();
            container.Register<IStoreUrlUtility, PlayStoreUrlUtility>();

            string key = "AES_KEY_PLACEHOLDER";
            string iv = "AES_IV_PLACEHOLDER";
            AesEncoder aesEncoder = AesEncoder.CreateAesEncoder(key, iv);
            container.RegisterSingelton<ICryptoEncoder>(aesEncoder);

            // The UI task queue is initialised and the serial queue started here, before any later
            // step can enqueue work; the store bridge below is given this same UI queue.
            container.Resolve<IUITaskQueue>().Init();
            container.Resolve<ISerialTaskQueue>().Start();

            // The crash reporter receives the logger created at the top of Configure, so it must
            // stay after that registration.
            container.Resolve<ICrashReporter>().Init(logger);
            // Placeholder {0} is the UUID but appears last in the text; with arguments (uuid,
            // version, identifier) the message reads "version:<version>, bundleIdentifier:
            // <identifier>, uuid: <uuid>".
            logger.Log("GameContext", string.Format("version:{1}, bundleIdentifier: {2}, uuid: {0}", UUID.Get(), Application.version, Application.identifier));
            #region TrackingHandling
            tracking = this.Resolve<ITrackingUtilities>();
            // Tracking is initialised and its session started here, and OnApplicationQuit stops
            // it; if Configure never ran, tracking stays null and the quit handler catches the
            // resulting exception.
            tracking.Init();
            tracking.StartSession();
            tracking.TrackStartup("Tracking Ready");
            #endregion

            // When free space is below the limit, Configure stops here: the resource manager,
            // store, startup config manager and everything after them are never registered, so the
            // load chain never starts and only the popup remains, whose confirm quits the
            // application.
            if (ExecuteNotEnoughMemoryCheck()) return;
            // Must be registered before MapPrefabs, which resolves IResourceManager to record the
            // interface-to-view mappings.
            container.RegisterSingelton<IResourceManager, AssetBundleResourceManager>();

            #region Asset Bundles
            container.RegisterSingelton<IStartupConfigManager, ReleaseStartupConfigManager>();
            container.RegisterSingelton<IAssetBundleLoadingManager, AssetBundleLoadingManager>();
            container.Register<IAssetBundleUpdaterManager, AssetBundleUpdaterManager>();
            MapPrefabs();
            #endregion

            IUITaskQueue uiTaskQueue = container.Resolve<IUITaskQueue>();
            // The native store bridge gets the UI task queue resolved just above, and the provider
            // is registered as an existing instance rather than built by the container.
            MZStoreProvider storeProvider = new MZStoreProvider(new GooglePlayNativeBridge(uiTaskQueue), "/androidPayment.json?a=payment");
            container.RegisterSingelton<IPriceModel, AppStorePriceModel>();
            container.RegisterSingelton<IStoreProvider>(storeProvider);

            container.RegisterSingelton<ILocalNotificationProvider, AndroidLocalNotificationProvider>();

            container.RegisterSingelton<IPushNotificationProvider, DummyPushNotificationProvider>();
            // This provider is injected explicitly with a null argument right after registration,
            // before anything else resolves it.
            container.Resolve<IPushNotificationProvider>().Inject(null);

            ILocalNotificationProvider localNotificationProvider = this.Resolve<ILocalNotificationProvider>();
            // Clears every pending local notification at each application start.
            localNotificationProvider.ClearAllNotifications();

            // The seed function is a lambda, so IResourceUtils is resolved each time the generator
            // calls it rather than now; the result is the sum of GetValue(2, false) and
            // GetValue(4, false).
            MZRandomGenerator unityRandomGenerator = new MZRandomGenerator(() =>
            {
                IResourceUtils resourceUtils = container.Resolve<IResourceUtils>();

                return resourceUtils.GetValue(2, false) + resourceUtils.GetValue(4, false);
            });
            container.RegisterSingelton<IRandomGenerator>(unityRandomGenerator);
            container.RegisterSingelton<IRandom, MZUnityRandomGenerator>();
            container.RegisterSingelton<ICommandExecutor, CommandExecutor>();

            this.Resolve<PlayerImageShopMediator>().Init();

            container.RegisterSingelton<IQuestUtilities, QuestUtilities>();

            container.RegisterSingelton<IGrindQuestUpdater, GrindQuestUpdater>();

            container.RegisterSingelton<RewardsSystemUtils, RewardsSystemUtils>();

            container.RegisterSingelton<ConversationManager, ConversationManager>();

            container.RegisterSingelton<ICheckpointHelper, CheckpointHelper>();

            container.RegisterSingelton<ReminderSystemManager, ReminderSystemManager>();

            container.RegisterSingelton<FakeQuestsViewHelper, FakeQuestsViewHelper>();

            container.RegisterSingelton<FakeLevelViewHelper, FakeLevelViewHelper>();

            container.RegisterSingelton<IStateHelper, StateHelper>();

            container.RegisterSingelton<IRemoteStorageManager, DummyRemoteStorageManager>();

            container.RegisterSingelton<IMigrationManagerFactory, MigrationManagerFactory>();

            container.RegisterSingelton<IStorageManager, StorageManager>();

            container.RegisterSingelton<IClothesStoreModel, PurchasedUnlockClothesStoreModel>();

            container.RegisterSingelton<IResourceCommandExecutor, ResourceCommandExecutor>();

            container.RegisterSingelton<IRelationshipHelper, RelationshipHelper>();

            container.RegisterSingelton<DialogVisualUtility, DialogVisualUtility>();

            container.RegisterSingelton<IQuestPriorityModel, QuestPriorityModel>();

            container.RegisterSingelton<IQuestVisualUtility, QuestVisualUtility2>();

            container.RegisterSingelton<IQuestVisualData, QuestVisualData>();

            container.RegisterSingelton<CharactersView, CharactersView>();

            container.RegisterSingelton<RomanticAppointmentsMediator, RomanticAppointmentsMediator>();

            container.RegisterSingelton<RomanticAppointmentsViewModel, RomanticAppointmentsViewModel>();

            container.RegisterSingelton<EpisodesManager, EpisodesManager>();

            container.RegisterSingelton<TipMessagesManager, TipMessagesManager>();

            container.RegisterSingelton<LanguageManager, LanguageManager>();

            container.RegisterSingelton<IClickRecorderManager, DummyClickRecorderManager>();

            container.Register<IConfigUtility, ConfigUtility>();
            container.Register<IEventTriggerUnlockUIUtility, EventTriggerUnlockUIUtility>();
            container.Register<IAbstractChangeLocationButtonViewUtility, AbstractChangeLocationButtonViewUtility>();
            container.Register<IDoorIconViewUtility, DoorIconViewUtility>();
            container.Register<IRomanticAppointmentsController, RomanticAppointmentsController>();

            AssetBundleUpdaterUtility assetBundleUpdaterUtility = new AssetBundleUpdaterUtility();
            // This utility is created by hand, injected with a null argument and only then
            // registered as an instance, so later resolves get an already injected object.
            assetBundleUpdaterUtility.Inject(null);
            container.RegisterSingelton(assetBundleUpdaterUtility);

            container.Register<Timer, Timer>();
            container.RegisterSingelton<ViewUtil, ViewUtil>();
            container.RegisterSingelton<IBackButtonManager, BackButtonManager>();
            container.Register<IForceUpdateManager, ForceUpdateManager>();

            container.RegisterSingelton<INavigationManager, NavigationManager>();

            container.Register<IDoorViewUtility, DoorViewUtility>();
            container.RegisterSingelton<NavigationUtility, NavigationUtility>();

            container.RegisterSingelton<CharacterPositionUtility, CharacterPositionUtility>();
            container.RegisterSingelton<DialogPositionsUtility, DialogPositionsUtility>();

            container.RegisterSingelton<RelationshipViewModel, RelationshipViewModel>();
            container.RegisterSingelton<StoreUtils, StoreUtils>();
            container.RegisterSingelton<QuestsManagerTutorial, QuestsManagerTutorial>();
            container.RegisterSingelton<ITextHighlightDataStorage, TextHighlightDataStorage>();
            container.RegisterSingelton<IStoreHelper, StoreHelper>();
            container.RegisterSingelton<IRomanticAppointmentUtilis, RomanticAppointmentUtilis>();
            container.RegisterSingelton<IQuestTutorialSidebar, QuestTutorialSidebar>();
            container.RegisterSingelton<ISidebarSharedDetails<SidebarDetailsData>, SidebarSharedDetails<SidebarDetailsData>>();
            container.RegisterSingelton<GateQuestReminderTutorial, GateQuestReminderTutorial>();
            container.RegisterSingelton<IRelationshipsManager, RelationshipsManager>();
            container.RegisterSingelton<IRomanceGestureViewModel, RomanceGestureViewModel>();
            container.RegisterSingelton<IDecorationStoreModel, DecorationStoreModel>();

            // Every IServiceRegistration implementation found by reflection is created and given
            // the container; these run after all the registrations above and before the startup
            // config manager starts.
            IEnumerable<IServiceRegistration> serviceRegistrations = ReflectionUtility.InstantiateAll<IServiceRegistration>(null);
            serviceRegistrations.ForEach(x => x.RegisterServices(container));


            timeProvider.LogTime("GameContext: Services registration Finish!");

            IStartupConfigManager startupConfigManager = this.Resolve<IStartupConfigManager>();
            // Last step of Configure: the manager gets ConfigIsSelected as its completion callback
            // plus the config loading view, and it is what continues startup.
            startupConfigManager.Init(ConfigIsSelected, configLoadingView);
        }

        /// <summary>
        /// Second step of the load chain, called back by the startup config manager; it reads the
        /// chosen StartupConfig, registers the services that depend on it, and then starts the
        /// asset bundle update with BundlesAreUpdated as the next step.
        /// </summary>
        void ConfigIsSelected()
        {
            loadOverallStopwatch = new Stopwatch();
            loadOverallStopwatch.Start();
            timeProvider.LogTime("GameContext: Config selected!");
            StartupConfig startupConfig = this.Resolve<StartupConfigModel>().UsingStartupConfig;
            // The social services need the server URL and app id from the selected config, so they
            // can only be registered here, not in Configure.
            RegisterSocialSystemServices(startupConfig);

            container.RegisterSingelton<SidebarManager>();
            TipMessagesManager tipMessagesManager = this.Resolve<TipMessagesManager>();
            // The tip messages come from the static StartupConfig.LiveStartupConfig, not from the
            // startupConfig value read above.
            tipMessagesManager.Init(StartupConfig.LiveStartupConfig.TipMessages);

            assetLoadingView.tipText.gameObject.SetActive(false);

            IAssetBundleUpdaterManager assetBundleUpdaterManager = this.Resolve<IAssetBundleUpdaterManager>();
            timeProvider.LogTime("GameContext: Asset bundle update started!");
            // The updater gets BundlesAreUpdated as its completion callback and the asset loading
            // view to report progress on.
            assetBundleUpdaterManager.Init(BundlesAreUpdated, assetLoadingView);
        }

        /// <summary>
        /// Builds the backend and social login settings from the selected config and registers them
        /// as instances, followed by the social system services that take them.
        /// </summary>
        private void RegisterSocialSystemServices(StartupConfig startupConfig)
        {
            BackendServiceSettings backendServiceSettings = new BackendServiceSettings();
            backendServiceSettings.DeviceType = 0u;
            backendServiceSettings.GameKey = "housewives";
            // The server URL is the one field of the backend settings taken from the selected
            // config; the device type and game key are fixed values.
            backendServiceSettings.ServerUrl = startupConfig.socialServerUrl;
            FacebookServiceSettings facebookServiceSettings = new FacebookServiceSettings();
            facebookServiceSettings.ApplicationId = startupConfig.FacebookAppId;
            // The auth model is built from both settings objects with a null third argument and
            // registered as an instance below.
            AuthModel<UnityWebRequestTransport> authModel = new AuthModel<UnityWebRequestTransport>(backendServiceSettings, facebookServiceSettings, null);
            container.RegisterSingelton<IBackendServiceSettings>(backendServiceSettings);
            container.RegisterSingelton<ISocialSystemPersistentModel, SocialSystemPersistentModel>();
            container.RegisterSingelton<IAuthModel>(authModel);
            container.RegisterSingelton<FenbeVex.Core.SocialSystem.FacebookClient.IFacebookClient, FenbeVex.Core.SocialSystem.FacebookClient.FacebookClient>(false);
            container.RegisterSingelton<FenbeVex.Core.SocialSystem.Client.ISocialSystemClient, FenbeVex.Core.SocialSystem.Client.SocialSystemClient>(false);
            container.RegisterSingelton<ISocialSystemDataSourceProvider, SocialSystemDataSourceProvider>(false);
            container.RegisterSingelton<FenbeVex.Core.SocialSystem.Messaging.IMessagesModel, FenbeVex.Core.SocialSystem.Messaging.MessagesModel>(false);
            container.RegisterSingelton<ISocialSystemModel, SocialSystemModel>(false);
        }

        /// <summary>
        /// Third step of the load chain; it either stops on a blocking update popup or starts asset
        /// bundle loading with StartGame as the final step.
        /// </summary>
        void BundlesAreUpdated()
        {
            timeProvider.LogTime("GameContext: Asset bundle Updated!");
            IForceUpdateManager forceUpdateManager = this.Resolve<IForceUpdateManager>();
            forceUpdateManager.Init();
            // On the new-version path the loading manager is never started, and the popup also
            // sets errorHappened, so StartGame cannot run.
            if (forceUpdateManager.NewVersion)
            {
                string message = "There is a new update available for Desperate Housewives: The Game! Please update to continue playing.";
                string title = "Update Available!";
                string confirmButtonText = "Update";
                // The update popup passes only a confirm handler, no cancel or report handler, and
                // a close predicate that always returns false, with dispatchEvent set to true.
                ShowErrorMessage(title, message, confirmButtonText,
                    ConfirmForceUpdateHandler, null, null, () => { return false; }, true);
            }
            else
            {
                IAssetBundleLoadingManager assetBundleLoadingManager = this.Resolve<IAssetBundleLoadingManager>();
                timeProvider.LogTime("GameContext: Asset bundle loading started!");
                assetBundleLoadingManager.Init(StartGame);
            }
        }

        private void ConfirmForceUpdateHandler()
        {
            // Opens the store page only when the utility provides a non-empty URL; if it is empty,
            // confirming does nothing.
            IStoreUrlUtility storeUrlUtility = this.Resolve<IStoreUrlUtility>();

            if (!string.IsNullOrEmpty(storeUrlUtility.url))
            {
                Application.OpenURL(storeUrlUtility.url);
            }
        }

        /// <summary>
        /// Records, for each view interface, the concrete view type the resource manager should
        /// supply when that interface is requested; it runs during Configure, before any of these
        /// views can be loaded.
        /// </summary>
        void MapPrefabs()
        {
            IResourceManager resourceManager = this.Resolve<IResourceManager>();
            resourceManager.MapInterface<IDialogButtonView, DialogButtonView>();
            resourceManager.MapInterface<IDialogButtonWithTimerView, DialogButtonWithTimerView>();
            resourceManager.MapInterface<IDialogRepeatableButtonView, DialogRepeatableQuestButtonView>();
            resourceManager.MapInterface<ITaskPinView, TaskPinView>();
            resourceManager.MapInterface<ITaskBonusPinView, TaskBonusPinView>();
            resourceManager.MapInterface<IQuestCompletedPopup, QuestCompletedPopup>();
            resourceManager.MapInterface<IQuestFailedPopup, QuestFailedPopup>();
            resourceManager.MapInterface<IQuestCompletedAltPopup, QuestCompletedAltPopup>();
            resourceManager.MapInterface<IQuestCharacterSelectionPopup, QuestCharacterSelectionPopup>();
            resourceManager.MapInterface<IQuestActivatePopup, QuestActivatePopup>();
            resourceManager.MapInterface<IRewardDropItemView, RewardDropItemView>();
            resourceManager.MapInterface<IOkPopUp, ErrorConfirmPopup>();
            resourceManager.MapInterface<IConfirmPopup, ConfirmPopup>();
            resourceManager.MapInterface<IBackButtonConfirmPopup, BackButtonConfirmPopup>();
            resourceManager.MapInterface<IRomanticCalenderView, RomanticCalenderView>();
            resourceManager.MapInterface<IRomanticAppointmentSpeedupUnlockPopup, RomanticAppointmentSpeedupUnlockPopup>();
            resourceManager.MapInterface<IRomanticAppointmentSlotWidget, RomanticAppointmentSlotWidget>();
            resourceManager.MapInterface<IRomanticAppointmentWidget, RomanticAppointmentWidget>();
            resourceManager.MapInterface<IOutOfResourcePopup, OutOfResourcePopup>();
            resourceManager.MapInterface<IClueView, Hollywood.Views.ClueView.ClueView2>();
            resourceManager.MapInterface<IClueDetailView, Hollywood.Views.ClueView.ClueDetailView>();
            resourceManager.MapInterface<ICluePreview, Hollywood.Views.ClueView.CluePreview>();
            resourceManager.MapInterface<IRelationshipLevelUpPopup, NewRelationshipLevelPopup>();
            resourceManager.MapInterface<IMajorCharacterEventPopup, MajorCharacterEventPopup>();
            resourceManager.MapInterface<IIntroSystemView, IntroSystemView>();
            resourceManager.MapInterface<IRomanceDialogButtonView, Hollywood.Views.RomanceViews.RomanceDialogButtonView>();
            resourceManager.MapInterface<IDateStartPopup, DateStartPopup>();
            resourceManager.MapInterface<IRomanceStartErrandPopup, RomanceStartErrandPopup>();
            resourceManager.MapInterface<IDateCompletePopup, DateCompletePopup>();
            resourceManager.MapInterface<IDateReplayConfirmationPopup, DateReplayConfirmationPopup>();
            resourceManager.MapInterface<IUpgradeRelationshipSlotConfirmationPopup, UpgradeRelationshipSlotConfirmationPopup>();
            resourceManager.MapInterface<IDateFailedPopup, DateFailedPopup>();
            resourceManager.MapInterface<IRomanceLevelDownPopup, RomanceLevelDownPopup>();
            resourceManager.MapInterface<IRomancePreparationPopup, RomancePreparationPopup>();
            resourceManager.MapInterface<IRomancePreparationCompletePopup, RomancePreparationCompletePopup>();
            resourceManager.MapInterface<IRomancePreparationPinCounterBarView, RomancePreparationPinCounterBarView>();
            resourceManager.MapInterface<IRomanceBreakUpPopup, RomanceBreakUpPopup>();
            resourceManager.MapInterface<IRomanceThermometerView, RomanceThermometerView>();
            resourceManager.MapInterface<IRomanceMilestoneLevelupPopup, RomanceMilestoneLevelupPopup>();
            resourceManager.MapInterface<IRomanceStartDateGateInfoPopup, RomanceStartDateGateInfoPopup>();
            resourceManager.MapInterface<IRomanceProgressPointsPopup, RomanceProgressPointsPopup>();
            resourceManager.MapInterface<IRomanceOutOfCrisisPopup, RomanceOutOfCrisisPopup>();
            resourceManager.MapInterface<IRomanceRevivePopup, RomanceRevivePopup>();
            resourceManager.MapInterface<IPhoneConversationView, PhoneConversationView>();
            resourceManager.MapInterface<ICharacterConversationView, CharacterConversationView>();
            resourceManager.MapInterface<IPhoneView, PhoneView>();
            resourceManager.MapInterface<IStoreView, StoreView2>();
            resourceManager.MapInterface<IRomancePopup, RelationshipRomanticPopup>();
        }

        /// <summary>
        /// Last step of the load chain, called back by the asset bundle loading manager; it is
        /// public, so it can also be called from elsewhere.
        /// </summary>
        public void StartGame()
        {
            timeProvider.LogTime("GameContext: Asset bundle loading Complete!");

            // An error popup shown at any earlier point has set errorHappened, so the game
            // controller is never initialised and the popup's handlers decide what happens next.
            if (errorHappened)
            {
                return;
            }

            timeProvider.LogTime("GameController: Init started");
            gameController = this.Resolve<IGameController>();
            // The game controller receives the start scene, the container and the main font, and
            // calls GameInitializedHandler when it is done.
            gameController.Init(startSceneName, container, mainFont, GameInitializedHandler);
        }

        /// <summary>
        /// Final callback of startup: it hides the config view, marks the game as loaded for
        /// ReportHandler, tells GlobalViewModel that initialisation is done and caps the frame
        /// rate.
        /// </summary>
        void GameInitializedHandler()
        {
            timeProvider.LogTime("GameController: Init complete");

            if (configLoadingView != null)
            {
                configLoadingView.Hide();
            }

            gameIsLoaded = true;
            this.Resolve<GlobalViewModel>().GameInitialized = true;
            // Takes effect because Configure set vSyncCount to 0.
            Application.targetFrameRate = 30;
        }

        /// <summary>
        /// Guarded because configLoadingView may be unassigned in the scene.
        /// </summary>
        void SetConfigLoadingViewActive(bool value)
        {
            if (configLoadingView != null)
            {
                configLoadingView.Active = value;
            }
        }

        /// <summary>
        /// Stops tracking, detaches the log callback, then tells the game controller and the
        /// lifecycle dispatcher that the app is quitting; each step is guarded so that quitting
        /// before loading completes still runs the rest.
        /// </summary>
        void OnApplicationQuit()
        {
            try
            {
                // Any exception here is swallowed, including the one thrown when tracking was
                // never assigned, so the remaining quit steps always run.
                tracking.StopSession();
            }
            catch
            {

            }

            Application.logMessageReceivedThreaded -= OnLogCallback;
            if (gameController != null)
            {
                gameController.OnApplicationQuit();
            }

            if (applicationLifecycle != null)
            {
                applicationLifecycle.DispatchOnQuit();
            }
        }

        /// <summary>
        /// On resume it resets notification badges and repeats the disk check; on pause it saves
        /// the global model; both branches first confirm the services they need are registered.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // skips callbacks that arrive after the object is gone.
            if (this == null) return;

            if (applicationLifecycle != null)
            {
                applicationLifecycle.DispatchOnPause(pauseStatus);
            }

            // This assigns the field only; the tracking session is changed only by ChangeSession.
            Paused = pauseStatus;

            if (!pauseStatus)
            {
                ILocalNotificationProvider localNotificationProvider = null;
                FileStorageManager fileStorageManager = null;
                // TryToResolve keeps a resume that arrives before these services are registered,
                // for example after Configure stopped at the disk check, from throwing; the file
                // storage manager is resolved only as this registration check.
                if (!this.TryToResolve<ILocalNotificationProvider>(out localNotificationProvider) ||
                    !this.TryToResolve<FileStorageManager>(out fileStorageManager)) return;

                localNotificationProvider.ResetBadges();

                // The disk check repeats only while space has not yet been found short, so a
                // resume never opens a second disk popup.
                if (!notEnoughMemory) ExecuteNotEnoughMemoryCheck();
            }
            else
            {
                // Nothing is saved until the GameConfig and PopUpManager mappings exist, which
                // rules out pauses that happen early in startup.
                if (!this.IsMappingDefined<GameConfig>() ||
                    !this.IsMappingDefined<PopUpManager>()) return;

                GlobalModel globalModel;
                IStorageManager storageManager = null;
                if (!this.TryToResolve<GlobalModel>(out globalModel) ||
                    !this.TryToResolve<IStorageManager>(out storageManager)) return;

                // Saves only after GlobalModel reports it has loaded, so a pause during loading
                // does not write an unfilled model.
                if (globalModel.isLoaded)
                    storageManager.Save(globalModel, null);
            }
        }

        /// <summary>
        /// The setter writes isPaused only when the value changes, which has the same effect as a
        /// plain assignment.
        /// </summary>
        bool Paused
        {
            get { return isPaused; }
            set
            {
                if (isPaused != value) isPaused = value;
            }
        }

        /// <summary>
        /// Compares free disk space with MinFreeDiskspace, stores the result in notEnoughMemory
        /// and, if space is short, shows a popup whose confirm quits the application; Configure
        /// stops when this returns true.
        /// </summary>
        bool ExecuteNotEnoughMemoryCheck()
        {
            FileStorageManager fileStorageManager = this.Resolve<FileStorageManager>();

            notEnoughMemory = fileStorageManager.GetFreeDiskspace() < MinFreeDiskspace;

            if (notEnoughMemory)
            {
                string title = "Not Enough Disk Space!";
                string message = "This App requires a minimum of 10MB.\nPlease go to storage on your device and free up space, then restart the game.";
                string confirmButtonText = "Ok";
                // This popup has no cancel, report or close predicate, and like every error popup
                // it sets errorHappened.
                ShowErrorMessage(title, message, confirmButtonText, Application.Quit, null, null, null);
            }

            return notEnoughMemory;
        }

        /// <summary>
        /// Starts a tracking session when isPaused is false and stops it otherwise, so it follows
        /// the last value OnApplicationPause wrote.
        /// </summary>
        private void ChangeSession()
        {
            if (!isPaused)
            {
                tracking.StartSession();
            }
            else
            {
                tracking.StopSession();
            }
        }

        /// <summary>
        /// Drops a fixed set of known messages, then forwards everything else to the logger; the
        /// stack trace is appended only for types other than Log and Warning.
        /// </summary>
        void OnLogCallback(string logString, string stackTrace, LogType type)
        {

            //Filter useless messages
            if ((logString.Contains("Stale touch detected") ||
                 stackTrace.Contains("Stale touch detected")))
                return;

            // Like the filters before and after it, this is a substring match, so any message
            // containing the text anywhere is dropped.
            if ((logString.Contains("Unable to read header from archive file")))
                return;

            if (logString.Contains("CONSOLE"))
                return;

            if ((logString.Contains("Invalid Layer Index"))
                 || logString.Contains("Animator.GotoState")
                 || logString.Contains("Animator has not been initialized"))
                return;

            string fullLog;

            // Log and Warning entries keep only the message text; Error, Assert and Exception
            // entries also get the stack trace appended.
            if (type == LogType.Log || type == LogType.Warning)
            {
                fullLog = string.Format("logMessageReceivedThreaded: {0}", logString);
            }
            else
            {
                fullLog = string.Format("logMessageReceivedThreaded: {0} - stacktrace:{1}", logString, stackTrace);
            }

            logger.Log(type, "GameContext", (object)fullLog);
        }

        /// <summary>
        /// Public, and reached through the logger subscription from Configure; only Exception and
        /// Error types open the popup, and all other types are ignored.
        /// </summary>
        public void HandleError(string message, string stacktrace, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                string errorTextMessage = "The game has encountered an error and will be reloaded! You can also send us short report to help us fix it.";

                System.Action handler = null;
                // If an error or report popup is already in the scene, the new error is dropped,
                // so bursts of errors open a single popup.
                if (FindObjectOfType<PreloaderErrorConfirmPopup>() != null
                    || FindObjectOfType<SendReportPopup>() != null)
                {
                    return;
                }
                // Confirm reloads the game, the report button runs ReportHandler, and no cancel
                // handler is given.
                ShowErrorMessage("Error", errorTextMessage, "Confirm", ReloadGame, handler, ReportHandler,
                    null);
            }
        }

        /// <summary>
        /// Every dialog in this class goes through here; it sets errorHappened first so StartGame
        /// stops, then instantiates a fresh popup under the game canvas and passes the handlers on
        /// unchanged.
        /// </summary>
        void ShowErrorMessage(string title, string message, string confirmButtonText,
            System.Action confirmHandler, System.Action cancelHandler, System.Action reportHandler, Func<bool> windowCanBeClosed, bool dispatchEvent = false)
        {
            errorHappened = true;

            // Passing false keeps the prefab's local layout under the canvas instead of its world
            // position.
            PreloaderErrorConfirmPopup popup = Instantiate(errorConfirmPopupPrefab, gameCanvasView.transform, false);
            popup.Init();
            popup.CreatedByGUIManager = false;
            popup.ConfirmLabel = confirmButtonText;
            popup.SetData(title, message, confirmHandler, cancelHandler, reportHandler, windowCanBeClosed, dispatchEvent);

            popup.gameObject.SetActive(true);
        }

        /// <summary>
        /// Opens the report popup that fits the load state; both paths end in ReloadGame, and any
        /// exception is sent back through HandleError.
        /// </summary>
        void ReportHandler()
        {
            try
            {
                PopUpManager popUpManager = this.Resolve<PopUpManager>();
                if (popUpManager != null)
                {
                    popUpManager.HideAll();
                }

                // After loading, the popup comes from PopUpManager and the game reloads when it is
                // hidden; before loading, the preloader prefab is instantiated and given
                // ReloadGame directly.
                if (gameIsLoaded)
                {
                    SendReportPopup popUp = popUpManager.Show<SendReportPopup>();
                    popUp.OnHidden += ReloadGame;
                }
                else
                {
                    PreloaderSendReportPopup popupWindow = Instantiate(sendReportPopup, gameCanvasView.transform, false);
                    popupWindow.SetData(ReloadGame);
                    // Only the preloader path detaches the log callback at this point; the in-game
                    // path leaves it attached until ReloadGame runs.
                    Application.logMessageReceivedThreaded -= OnLogCallback;
                }
            }
            catch (Exception)
            {
                // Failures while showing the report popup go through the usual error path, which
                // shows a new error popup unless one is still found in the scene.
                HandleError(null, null, LogType.Error);
            }
        }

        /// <summary>
        /// Detaches the log callback and lets the game controller reload once it exists; before
        /// that, it falls back to a manual reset.
        /// </summary>
        public void ReloadGame()
        {
            Application.logMessageReceivedThreaded -= OnLogCallback;
            if (gameController != null)
            {
                gameController.ReloadGame(false);
            }
            else
            {
                // Fallback when the game controller was never resolved: dispose the resource
                // manager, reload scene index 0, then unload unused assets and collect garbage.
                this.Resolve<IResourceManager>().Dispose();
                SceneManager.LoadScene(0);
                Resources.UnloadUnusedAssets();
                GC.Collect();
            }
        }

        /// <summary>
        /// Forwards the frame tick to the time provider; the null check covers frames that run
        /// before Configure assigns it.
        /// </summary>
        void Update()
        {
            if (timeProvider != null)
            {
                timeProvider.Update();
            }
        }

        /// <summary>
        /// Same forwarding and guard as Update, for Unity's late-update phase.
        /// </summary>
        void LateUpdate()
        {
            if (timeProvider != null)
            {
                timeProvider.LateUpdate();
            }
        }
    }
}
