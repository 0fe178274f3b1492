/*
 * Runs the game's startup sequence, scene switching, store purchase handling and full reload. Init
 * starts a chain spread across coroutines and callbacks: localization, config loading and
 * container registration, storage and global model loading once the first game center status is
 * known, subsystem setup in OnModelReadyHandler, opening the start scene, and the remaining HUD
 * and manager setup after the first scene reports loaded. That chain ends by invoking the callback
 * passed to Init. Loading progress goes to the asset loading slider at fixed fractions from 0.525
 * up to 1. Scene switches share one transition window and the loadingTime field, and Uninit plus
 * the reload methods tear subsystems down before restarting through GameStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Hollywood.Views;
using Assets.Hollywood.Views.Relationship;
using Facebook.Unity;
using Hollywood.Configs;
using Hollywood.Managers;
using Hollywood.Models;
using Hollywood.Models.Storages;
using Hollywood.Views.DressUpViews;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.PlayerImageViews;
using Hollywood.Views.SceneViews;
using Hollywood.Views.Sidebar;
using Hollywood.Views.StoreViews;
using Hollywood.Views.VisualEffects;
using Hollywood.Views.XP;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Audio;
using FenbeVex.BotSystem;
using FenbeVex.Commands.Startup;
using FenbeVex.CheckpointSystem;
using FenbeVex.ClickRecorderSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.DialogEngine;
using FenbeVex.Enums;
using FenbeVex.EventTriggerSystem;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.BackButton;
using FenbeVex.Game.Characters;
using FenbeVex.Game.CheckpointSystem.Helpers;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.CommonUI;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.Localization;
using FenbeVex.Game.QuestSystem.Utilities.Visual;
using FenbeVex.Graphic.PhotoBoothItems;
using FenbeVex.IntroSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.NavigationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RelationshipSystem;
using FenbeVex.GameCenter;
using FenbeVex.GameLifecycle;
using FenbeVex.StorageSystem;
using FenbeVex.ReminderSystem;
using FenbeVex.SceneSystem;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using FenbeVex.XPSystem;
using FenbeVex.Core.Notifications.LocalNotifications;
using FenbeVex.Core.Notifications.PushNotifications;
using FenbeVex.ResourcesEngine;
using FenbeVex.Controllers.Commands;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Localization;
using FenbeVex.Core.UI;
using FenbeVex.Core.UI.Text;
using FenbeVex.Core.Store.Prices;
using FenbeVex.Game.TipMessagesSystem;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Crypto;
using FenbeVex.Core.Tasks;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Hollywood.Controllers
{
    public class GameController : Injectable, IController, IGameController
    {
        /// <summary>
        /// Holds the callback passed to Init. It is invoked near the end of
        /// InitMoreAfterTheFirstSceneIsLoaded, after the slider reaches 1 and before the intro
        /// system and input manager start.
        /// </summary>
        private event Action gameInitializedEvent;

        [Inject]
        private Config config;

        [Inject]
        private IMZPlayerPrefs playerPrefs;

        [Inject]
        private PopUpManager popupManager;

        [Inject]
        private ICameraManager cameraManager;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private IResourceManager resManager;

        [Inject]
        private IScenesManager sceneManager;

        /// <summary>
        /// Not injected: ConfigsAreLoaded resolves it from the container and calls Init on it.
        /// </summary>
        IStorageManager storageManager;

        [Inject]
        private AssetLoadingView assetLoadingView;

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private ILogger logger;

        [Inject]
        private ITrackingUtilities tracking;

        [Inject]
        IConfigUtility configUtility;

        [Inject]
        private FenbeVex.Logging.ICrashReporter crashReporter;

        [Inject]
        private TipMessagesManager tipMessagesManager;

        [Inject]
        private IWidgetManager widgetManager;
        
        [Inject]
        private AudioManager audioManager;
        
        [Inject]
        private GlobalModel globalModel;
        
        [Inject]
        private ILocalNotificationProvider localNotifications;
        
        [Inject]
        private IPushNotificationProvider pushNotifications;

        [Inject]
        private ILocalizationManager loca;
        
        [Inject]
        private ICryptoEncoder crypto;

        private IContainer container;
        /// <summary>
        /// False until the first SceneLoaded event. HandleSceneLoaded uses it to run the one-time
        /// post-load setup exactly once.
        /// </summary>
        private bool locationSceneIsLoaded;
        private InputManager inputController;
        private IQuestsStateManager questStateManager;
        private GateQuestReminderTutorial gateQuestReminderTutorial;
        private SidebarManager sidebarManager;
        private IRelationshipsManager relationshipManager;
        private XPManager xpManager;
        private LocationTransitionView locationTransitionView;
        private ReminderSystemManager reminderSystemManager;
        private IClickRecorderManager clickRecorderManager;
        private IBackButtonManager backButtonManager;
        private ConversationManager conversationManager;
        private RewardDropItemsView rewardDropItemsView;
        private HudView hudView;
        /// <summary>
        /// Created in Start just before the first scene is opened. It is read and stopped when the
        /// start scene's first load event arrives, giving the "Open First Scene" timing.
        /// </summary>
        private Stopwatch openingFirstSceneStopWatch;
        private TMP_FontAsset mainFont;
        /// <summary>
        /// The scene requested by the caller of Init. OnModelReadyHandler replaces it with the
        /// current quest location's scene when it is empty or names the Start scene, and
        /// HandleSceneLoaded compares loaded scenes against it.
        /// </summary>
        private string startSceneName;
        /// <summary>
        /// Resolved in OnModelReadyHandler. StartOpenScene uses it to collect pending drop items
        /// before every scene switch.
        /// </summary>
        private IResourceUtils resUtils;

        /// <summary>
        /// Entry point of startup. The container and font must be stored before PreInitLocalization
        /// and the coroutines run, because both registration and ValidatePlayername depend on them.
        /// The method returns immediately; the rest of startup runs over later frames.
        /// </summary>
        public void Init(string sceneName, IContainer container, TMP_FontAsset mainFont, Action callback)
        {
            timeProvider.LogTime("GameController: Init");
            gameInitializedEvent = callback;
            this.container = container;
            this.mainFont = mainFont;

            timeProvider.LogTime("GameController: Command executor resolved, FileStorageManager created, UnloadUnused assets");

            startSceneName = sceneName;
            assetLoadingView.SetSlider(0.525f);
            
            // Runs synchronously, so localization is initialized before any config is loaded.
            PreInitLocalization();

            // Nesting ConfigsAreLoaded inside LoadConfigs's completion callback guarantees that
            // config.Init has finished before any config section is registered in the container.
            CoroutineExecutor.StartCoroutine(LoadConfigs(()=>
            {
                CoroutineExecutor.StartCoroutine(ConfigsAreLoaded());
            }));
        }

        /// <summary>
        /// Loads the localization config from resources, registers its regex mapping in the
        /// container, then feeds its message text and both mappings to the localization manager.
        /// </summary>
        private void PreInitLocalization()
        {
            var localizationConfig = resManager.Load<LocalizationConfig>("Data/LocalizationConfig");

            container.RegisterSingelton(localizationConfig.RegExpMapping);

            var messages = localizationConfig.Messages.text;
            var nameMapping = localizationConfig.NameMapping;
            var regExpMapping = localizationConfig.RegExpMapping;
            InitLocalization(messages, nameMapping, regExpMapping);
        }

        /// <summary>
        /// Each yield lets one frame render, so the slider can visibly move from 0.55 to 0.59
        /// around the config.Init call.
        /// </summary>
        IEnumerator LoadConfigs(Action onDone) {
            assetLoadingView.SetSlider(0.55f);
            yield return null;
            timeProvider.LogTime("GameController: Start loading configs");
            config.Init(resManager, configUtility, logger, tracking, timeProvider);
            assetLoadingView.SetSlider(0.59f);
            yield return null;
            onDone.Dispatch();
        }

        /// <summary>
        /// Registers config sections as container singletons. This must happen before anything
        /// resolved later asks for them. It then brings up popups, the photo cache, the camera and
        /// storage, and starts global model loading.
        /// </summary>
        IEnumerator ConfigsAreLoaded() {
            assetLoadingView.SetSlider(0.6f);
            yield return null;
            timeProvider.LogTime("GameController: Configs are loaded");
            container.RegisterSingelton<IGameResourceCollection>(config.GameResources);
            container.RegisterSingelton<RomanticAppointmentConfigCollection>(config.RomanticAppointmentConfigs);
            container.RegisterSingelton<GameConfig>(config.Game);
            container.RegisterSingelton<ICharacterCollectionConfig>(config.Characters);
            container.RegisterSingelton<LocationConfigCollection>(config.Locations);
            container.RegisterSingelton<IQuestCollectionConfig>(config.QuestCollection);
            container.RegisterSingelton<EventTriggersCollection>(config.EventTriggers);
            timeProvider.LogTime("GameController: Configs registered");
            popupManager.Init();
            timeProvider.LogTime("GameController: PopUp manager initialized");

            IPhotoCache photoCache = container.Resolve<IPhotoCache>();
            photoCache.SetupPhoto("sidebar_player_photo", "PlayerF_Face", 256, 256);
            timeProvider.LogTime("GameController: Photo cache initialized");

            cameraManager.Init();
            timeProvider.LogTime("GameController: Camera manager initialized");

            // Subscribed here, before any scene is opened, so the first load of the start scene
            // reaches HandleSceneLoaded.
            sceneManager.OnSceneLoaded += HandleSceneLoaded;
            sceneManager.OnSceneModeChanged += OnSceneModeChangedHandler;

            storageManager = this.Resolve<IStorageManager>();
            storageManager.Init();
            timeProvider.LogTime("GameController: Storage initialized");
            
            globalModel.Init(container);
            timeProvider.LogTime("GameController: GlobalModel initialized");
            assetLoadingView.SetSlider(0.64f);

            yield return null;
            timeProvider.LogTime("GameController: GlobalModel loading started");
            // The callback runs only after the global model is ready and OnModelReadyHandler has
            // finished. OnModelReadyHandler assigns locationTransitionView, so the SetActive call
            // below works on that view.
            loadGlobalModel(()=>
            {
                assetLoadingView.SetSlider(0.65f);
                DefaultCharacterManager defaultCharacterManager = this.Resolve<DefaultCharacterManager>();
                defaultCharacterManager.Init(config.Locations);
                timeProvider.LogTime("GameController: DefaultCharacterManager inited");

                audioManager.InitConfig(config.Audio);
                this.Resolve<AudioController>().Init();
                this.Resolve<AudioController>().PlayMainThemeMusic();
                timeProvider.LogTime("GameController: Audio inited");
                locationTransitionView.SetActive(false);

                IGameResourcesViewModel gameResources = this.Resolve<IGameResourcesViewModel>();
                gameResources.Init();
                                
                timeProvider.LogTime("GameController: ResourceViewModel initialized & ClickRecorderManager initalized ");

                ITextHighlightDataStorage highlightData = this.Resolve<ITextHighlightDataStorage>();
                highlightData.Init();

                this.Resolve<CharactersView>().Init();

                IContainer container = this.Resolve<IContainer>();

                // Every IFeatureInitialization implementation found by reflection is instantiated,
                // injected and initialized. A failure in one is logged as a warning and does not
                // stop the others or the startup chain.
                FenbeVex.Utilities.CollectionExtensions.ForEach(ReflectionUtility.InstantiateAll<IFeatureInitialization>(), (x) =>
                {
                    try
                    {
                        container.Inject(x);
                        x.Init();
                    }
                    catch (Exception e)
                    {
                        logger.LogWarning(string.Empty, e.ToString());
                    }
                });

                // Opening the start scene is deferred by 0.1 seconds through StartWithDelay.
                CoroutineExecutor.StartCoroutine(StartWithDelay());
            });

            // This line runs right after loadGlobalModel registers its callbacks, which may be
            // before the model is ready.
            resManager.UnloadUnusedAssets();
        }

        IEnumerator StartWithDelay()
        {
            yield return new WaitForSeconds(0.1f);
            Start();
        }

        /// <summary>
        /// Starts the first-scene stopwatch, applies the configured camera zoom and opens the start
        /// scene as a player-induced switch. This goes through OpenScene, so it uses the same
        /// transition and delay logic as later switches.
        /// </summary>
        void Start()
        {
            openingFirstSceneStopWatch = new Stopwatch();
            openingFirstSceneStopWatch.Start();

            cameraManager.SetZoomParameters(config.Game.camera.cameraZoomSize, config.Game.camera.cameraZoomYPosition);
            SceneSwitchParams para = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
            para.sceneName = startSceneName;

            timeProvider.LogTime("GameController: Open scene started ");

            CoroutineExecutor.StartCoroutine(OpenScene(para));
        }
        /// <summary>
        /// Times the localization setup and writes the elapsed milliseconds to the console.
        /// </summary>
        private void InitLocalization(string messages, NameMappingConfig nameMapping, NameMappingConfig regExpMapping)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            loca.Init(messages);

            loca.AddNameMapping(nameMapping);
            loca.AddRegExpMapping(regExpMapping);

            watch.Stop();
            Console.WriteLine("[LocalizationManager] InitLocalization {0} ms", watch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Shows the landing dress-up popup and wires its buttons. The HUD is hidden while the
        /// popup is up and restored on start. hudView may still be null if the first scene's
        /// post-load setup has not run, which is why it is checked.
        /// </summary>
        public void ShowLandingPage(Action onStart)
        {
            timeProvider.LogTime("17");

            // start landing audio for music
            this.Resolve<AudioController>().PlayAudioForActiveQuestOrLocation();

            tracking.TrackLoadingTiming(timeProvider.Stopwatch.Elapsed, "Overall Game Startup", "Startup");

            CharacterConfig playerConfig = config.Characters.GetCharacterConfig("CharacterData_PlayerF");
            IDressUpHelper dressUpHelper = this.Resolve<IDressUpHelper>();

            LandingViewDressUp view = popupManager.Show<LandingViewDressUp>(null, false, false);
            view.AlwaysClickablePopup = true;

            IClothesStoreModel clothesModel = this.Resolve<IClothesStoreModel>();
            clothesModel.Init();

            LandingViewDressUpController controller = new LandingViewDressUpController();
            controller.Inject();
            controller.Init(view);
            if(hudView != null)
            {
                hudView.gameObject.SetActive(false);
            }
            // On start, every CharacterView in the scene whose CharacterId equals the player
            // character config's name is dressed again. This lets clothes chosen on the landing
            // page show on the placed player character.
            controller.OnStartClick += () =>
            {
                onStart?.Dispatch();
                if(hudView != null)
                {
                    hudView.gameObject.SetActive(true);
                }

                CharacterView[] characterViews = GameObject.FindObjectsOfType<CharacterView>();
                foreach(CharacterView characterView in characterViews)
                {
                    if(characterView.CharacterId != playerConfig.name)
                    {
                        continue;
                    }
                    dressUpHelper.DressUpCharacter(characterView);
                }
            };
            controller.OnSettingsButtonClick += () =>
            {
                this.Resolve<ViewUtil>().ShowGameSettingsView();
            };
            // The landing controller stays non-interactable while the dress-up popup is open. It
            // becomes interactable again 0.5 seconds after that popup reports closing, which
            // blocks repeated clicks during the transition.
            controller.OnCustomizeClick += () =>
            {
                controller.Interactable = false;
                PlayerDressUpMediator playerDressUpMediator = new PlayerDressUpMediator();
                playerDressUpMediator.Inject();
                playerDressUpMediator.ShowDressUpPopup();
                playerDressUpMediator.OnDressUpViewClose += () =>
                {
                    CoroutineExecutor.StartCoroutine(DoLater(0.5f, () =>
                    {
                        controller.Interactable = true;
                    }));
                };
            };
            timeProvider.LogTime("18");
        }

        /// <summary>
        /// Waits the given seconds of scaled game time, then runs the action once.
        /// </summary>
        IEnumerator DoLater(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action.Dispatch();
        }

        /// <summary>
        /// Sends the overall startup timing only for returning players. For a first start,
        /// HandleSceneLoaded calls tracking.Install just before this.
        /// </summary>
        void onStartSceneLoadedHandler()
        {
            if(!globalModel.user.IsFirstStart)
            {
                tracking.TrackLoadingTiming(timeProvider.Stopwatch.Elapsed, "Overall Game Startup", "Startup");
            }
        }


        #region model loading
        /// <summary>
        /// One-shot listener: it subscribes to OnModelReady on construction, and on the first event
        /// it unsubscribes itself and runs the callback. Later OnModelReady events therefore do not
        /// re-run startup.
        /// </summary>
        private class CaptureModelReadyHandler
        {
            readonly GlobalModel _globalModel;
            readonly Action _onReady;

            public CaptureModelReadyHandler(GlobalModel globalModel, Action onReady)
            {
                _globalModel = globalModel;
                _onReady = onReady;
                globalModel.OnModelReady += onReadyHandler;
            }

            void onReadyHandler()
            {
                _globalModel.OnModelReady -= onReadyHandler;
                _onReady.Dispatch();
            }
        }

        /// <summary>
        /// Waits for the first game center authentication result, whatever its value, then waits
        /// for the global model to be ready. On ready it runs OnModelReadyHandler, then the
        /// caller's callback, then hooks popup show and hide events.
        /// </summary>
        void loadGlobalModel(Action onReady)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            logger.Log("Waiting for the first game center status");
            GameKitHelper.waitForFirstAuthentication((gameCenterAvailable) =>
            {
                logger.Log("Game center authentication: " + gameCenterAvailable + " Waiting for model ready ");

                // The handler is created before LoadModel is called, so a ready event raised while
                // LoadModel is still running is not missed.
                new CaptureModelReadyHandler(globalModel, () =>
                {
                    logger.Log("Model ready");
                    timeProvider.LogTime("GameController: GlobalModel loading complete");
                    tracking.TrackLoadingTiming(sw.Elapsed, "Loading Global Model", "Startup");
                    sw.Stop();
                    if(!ValidatePlayername(globalModel.user.PlayerName))
                    {
                    }
                    OnModelReadyHandler();
                    onReady.Dispatch();
                    // Popup events are hooked only after the model and subsystems are ready.
                    // Fullscreen popups shown before this point do not change the drop item
                    // sorting layer.
                    popupManager.OnShowUIView += OnShowUIView;
                    popupManager.OnHideUIView += OnHideUIView;
                });

                globalModel.LoadModel();
            });
        }

        /// <summary>
        /// Returns true when the name is null or empty, or when every character in it exists in the
        /// main TMP font. For example, a name containing a glyph the font lacks yields false.
        /// </summary>
        bool ValidatePlayername(string playerName)
        {
            bool inserted = string.IsNullOrEmpty(playerName) || mainFont.HasCharacters(playerName, out _);
            return inserted;
        }
        #endregion

        /// <summary>
        /// When a fullscreen popup hides, drop items go back to sorting layer 1. Then at most one
        /// custom popup attached to the hidden view is shown.
        /// </summary>
        void OnHideUIView(IPopUpView view)
        {
            if(view.FullScreen)
            {
                SetFullScreenPopupEnabled(false);
            }

            List<CustomPopupRef> customPopupRefs = view.GetCustomPopupRefs();
            HandleCustomPopup(customPopupRefs);
        }

        /// <summary>
        /// A fullscreen popup moves reward drop items to sorting layer 8.
        /// </summary>
        void OnShowUIView(IPopUpView obj)
        {
            if(obj.FullScreen)
            {
                SetFullScreenPopupEnabled(true);
            }
        }

        /// <summary>
        /// Resolved in OnModelReadyHandler and read by the scene, XP and quest handlers. It must be
        /// set before any of those run.
        /// </summary>
        GlobalViewModel viewModel;
        /// <summary>
        /// Initializes game subsystems in dependency order once the saved model is loaded. The
        /// sequence covers model configs, navigation, the quest tutorial, localization, the command
        /// executor, state migration and first-start setup, relationships, XP, scenes, store,
        /// notifications, and finally the start scene choice and event triggers. Startup timings
        /// are logged after each step.
        /// </summary>
        void OnModelReadyHandler()
        {
            viewModel = this.Resolve<GlobalViewModel>();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            timeProvider.LogTime("GameController: Preparing to InitModelConfigs");

            globalModel.InitModelConfigs();
            
            timeProvider.LogTime("GameController: InitModelConfigs complete");

            INavigationManager navMgr = this.Resolve<INavigationManager>();
            navMgr.Init();
            
            timeProvider.LogTime("GameController: NavigationManager inited");

            QuestsManagerTutorial repQuestsManagerTutorial;

            // An exception from the quest tutorial setup is printed to the console and rethrown,
            // so it stops the rest of this handler.
            try
            {
                repQuestsManagerTutorial = this.Resolve<QuestsManagerTutorial>();
                repQuestsManagerTutorial.Init();
                
                timeProvider.LogTime("GameController: QuestsManagerTutorial inited");

            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
            
            timeProvider.LogTime("GameController: Input manager inited");
            
            IGameLocalizationManager gameLocManager = this.Resolve<IGameLocalizationManager>();
            gameLocManager.Inject();
            gameLocManager.Init();

            timeProvider.LogTime("GameController: Game localization manager inited");

            Config config = this.Resolve<Config>();
            // Group 10 is used on device and standalone builds and group 0 inside the Windows or
            // macOS editor. The value is passed unchanged to commandExecutor.Init.
            int group = UnityEngine.Application.platform != RuntimePlatform.WindowsEditor && UnityEngine.Application.platform != RuntimePlatform.OSXEditor
                ? 10
                : 0;
            
            commandExecutor.Init(globalModel, group);
            timeProvider.LogTime("GameController: Command executor inited");

            resUtils = this.Resolve<IResourceUtils>();
            resUtils.Init();
            
            timeProvider.LogTime("GameController: Resource utils inited");
            
            // Execute the migration command
            commandExecutor.Execute(new MigrateStateCommand());
            
            timeProvider.LogTime("GameController: Migration executed");

            // Runs after MigrateStateCommand, so first-start setup works on state that has already
            // been migrated.
            commandExecutor.Execute(new InitFirstGameStartCommand(globalModel.user, globalModel.locationsModel, globalModel.playerImage));
            
            timeProvider.LogTime("GameController: InitFirstGameStartCommand executed");

            // The relationship manager is given two injected slide-in players, one for
            // relationship popups and one for appointment popups.
            relationshipManager = this.Resolve<IRelationshipsManager>();
            var playerPopupManager = new RelationshipSlideInPlayer();
            playerPopupManager.Inject();
            var appointmentPopupManager = new AppointmentSlideInPlayer();
            appointmentPopupManager.Inject();
            relationshipManager.Init(playerPopupManager, appointmentPopupManager);
            
            timeProvider.LogTime("GameController: RelationShip manager inited");

            xpManager = new XPManager();
            xpManager.Inject();
            xpManager.Init(config.GameResources, config.Game.xpLevelUpRewards);
            // Level-ups raised by the XP manager go to HandleXPLevelUp. Uninit removes this
            // subscription.
            xpManager.OnXPLevelUp += HandleXPLevelUp;
            questStateManager = this.Resolve<IQuestsStateManager>();
            
            timeProvider.LogTime("GameController: XPManager inited");

            IScenesManager mgr = this.Resolve<IScenesManager>();
            mgr.Init(config.Locations, viewModel, cameraManager);

            timeProvider.LogTime("GameController: Scenes manager inited");

            RomanticAppointmentsViewModel romanticViewModel = this.Resolve<RomanticAppointmentsViewModel>();
            romanticViewModel.Init(config.Game.romanticAppointmentSlotsConfig);
            romanticViewModel.MakeAvailable();

            timeProvider.LogTime("GameController: romanticViewModel inited");

            // Keeps the transition window in sync with the quests view model's
            // TransitionWindowVisible flag, which StartOpenScene and this method set to true.
            viewModel.quests.OnTransitionVisibilityChanged += (bool x) =>
            {
                if(x)
                {
                    locationTransitionView.Show();
                }
                else
                {
                    locationTransitionView.Hide();
                }
            };
            tracking.TrackStartup("Loading GameState Done");

            tracking.Initial(resUtils.GetValue(GameResourceEnum.ExperienceLevel), globalModel.questsModel.StoryQuestModel.currentEpisodeId);

            timeProvider.LogTime("GameController: Initial tracking done");

            Transform loadingPanelTransform = this.Resolve<LoadingPanelView>().transform;
            // Assigned here, after the handler above was attached. The handler reads the field
            // only when the visibility flag changes.
            locationTransitionView = widgetManager.Show<LocationTransitionView>(loadingPanelTransform, false, false);
            timeProvider.LogTime("GameController: LocationTransitionView shown");

            crashReporter.OnOutOfDiskSpace += OnOutOfDiskspaceHandler;

            IPriceModel priceModel = this.Resolve<IPriceModel>();
            IStoreProvider storeProvider = this.Resolve<IStoreProvider>();
            // Store event handlers are attached before prices are requested and before unfinished
            // transactions are triggered. A pending purchase completed at startup therefore still
            // reaches ApplyPurchaseToModel.
            HandleStoreProviderEvents();
            priceModel.Init(config.PurchasesItems, logger, false, storeProvider);
            priceModel.RequestPrices(); 
            storeProvider.Inject();
            storeProvider.Init(config.PurchasesItems, priceModel);
            storeProvider.TriggerUnfinishedTransactions();
            
            timeProvider.LogTime("GameController: Store provider initialized");

            LocalNotificationsInGameManager notificationManager = this.Resolve<LocalNotificationsInGameManager>();
            notificationManager.Init();
            
            timeProvider.LogTime("GameController: Notification game manager initialized");

            // Each time the player picks a romantic interest, the {ROMANTIC_INTEREST} localization
            // replacement is rebuilt.
            globalModel.user.OnRomanticInterestSelected += SubstituteRomanticInterest;

            // Both notification providers start with the user's saved setting. The handler below
            // then forwards later changes to both.
            localNotifications.Init(logger, globalModel.user.NotificationsEnabled);

            timeProvider.LogTime("GameController: Local notifications initialized");

            pushNotifications.Init(globalModel.user.NotificationsEnabled);

            timeProvider.LogTime("GameController: Push notifications initialized");

            globalModel.user.OnNotificationModeChanged += x =>
            {
                localNotifications.SetNotificationsEnabled(x);
                pushNotifications.SetNotificationsEnabled(x);
            };

            viewModel.quests.TransitionWindowVisible = true;

            // An empty requested scene or the Start scene name resolves to the scene of the
            // current quest location. If that location has no config, a fixed fallback scene name
            // is used. The result is saved as the current scene.
            if(string.IsNullOrEmpty(startSceneName) || startSceneName == SceneName.Start.ToString())
            {
                string locationId = globalModel.locationsModel.QuestCurrentLocationId;
                LocationConfig locationConfig = this.Resolve<Config>().Locations.GetLocationConfig(locationId);
                if(locationConfig != null)
                {
                    startSceneName = locationConfig.SceneName;
                }
                else
                {
                    startSceneName = "WisteriaLaneCDS";
                }
                sceneManager.SaveCurrentScene(startSceneName);
            }

            this.Resolve<IQuestUtilities>().CheckAndRunEventTriggers();
            timeProvider.LogTime("GameController: Init SocialSystem model and run Event triggers");
            InitReminderSystem();
            timeProvider.LogTime("GameController: Reminder system inited");
            
            timeProvider.LogTime("GameController: Romance manager inited");

            tracking.TrackLoadingTiming(sw.Elapsed, "Configuration Init", "Startup");
            sw.Stop();
        }

        /// <summary>
        /// In skip mode rewards are granted at once without a popup. Otherwise the level-up popup
        /// is shown and rewards are granted when it finishes hiding.
        /// </summary>
        private void HandleXPLevelUp(XPLevelUpData data)
        {
            if(!viewModel.SkipModeEnabled)
            {
                XPLevelupPopup popup = popupManager.Show<XPLevelupPopup>(null, true, true, false);
                popup.Show(data.leveledUpAmount, data.userXpLevel, data.resRewards, data.locationStateChanges, data.newClothes);
                popup.OnHideComplete += GiveXPLevelUpRewards;
            }
            else
            {
                GiveXPLevelUpRewards(null);
            }
        }

        /// <summary>
        /// The popup argument is ignored, so this method can serve both as the OnHideComplete
        /// handler and as a direct call with null.
        /// </summary>
        void GiveXPLevelUpRewards(IPopUpView popupView)
        {
            GiveXPLevelUpRewardsCommand giveCommand = new GiveXPLevelUpRewardsCommand();
            giveCommand.Inject();
            commandExecutor.Execute(giveCommand);
        }

        void InitReminderSystem()
        {
            reminderSystemManager = this.Resolve<ReminderSystemManager>();
            reminderSystemManager.Init();
        }

        /// <summary>
        /// Picks the translated name of one of two fixed character configs: the first when
        /// RomanticInterest is Man, the second otherwise. That name is registered as the
        /// replacement for the {ROMANTIC_INTEREST} token.
        /// </summary>
        void SubstituteRomanticInterest()
        {
            RomanticInterest interest = this.Resolve<GlobalModel>().user.RomanticInterest;
            Config cfg = this.Resolve<Config>();

            string bf = cfg.Characters.GetCharacterConfig("CharacterData_Nick").characterName;
            string gf = cfg.Characters.GetCharacterConfig("CharacterData_Natannah").characterName;

            bf = bf.Translate();
            gf = gf.Translate();

            loca.AddReplacement("{ROMANTIC_INTEREST}", (interest == RomanticInterest.Man ? bf : gf));
        }

        /// <summary>
        /// Called for every scene load. The first call also starts the one-time post-load setup.
        /// Every call then marks the scene as processed, notifies listeners with
        /// QuestsManagerLoadingCompleted as the completion callback, and lets the camera react.
        /// </summary>
        void HandleSceneLoaded(SceneSwitchParams para)
        {
            // First scene only. Install tracking and timings apply only when the loaded scene is
            // startSceneName, while the post-load setup coroutine runs whichever scene loaded
            // first.
            if(!locationSceneIsLoaded)
            {
                assetLoadingView.SetSlider(0.75f);
                locationSceneIsLoaded = true;

                if(para.sceneName == startSceneName)
                {
                    timeProvider.LogTime("GameController: Scene loaded");
                    if(globalModel.user.IsFirstStart)
                    {
                        tracking.Install();
                    }
                    timeProvider.LogTime("GameController: Tracking installed ");
                    onStartSceneLoadedHandler();
                    tracking.TrackLoadingTiming(openingFirstSceneStopWatch.Elapsed, "Open First Scene", "Startup");
                    openingFirstSceneStopWatch.Stop();
                }
                viewModel.IsSceneLoadedAndProcessed = true;
                CoroutineExecutor.StartCoroutine(InitMoreAfterTheFirstSceneIsLoaded(para));
                // Stops the global startup stopwatch, so later reads of its Elapsed value stay
                // fixed at this moment.
                timeProvider.Stopwatch.Stop();
            }
            // The flag was just set above on the first load, so this block runs on every load,
            // including the first.
            if(locationSceneIsLoaded)
            {
                viewModel.IsSceneLoadedAndProcessed = true;
                viewModel.DispatchOnSceneLoadedAndProcessed(para, QuestsManagerLoadingCompleted);
            }

            cameraManager.HandleSceneLoaded(para);
        }

        /// <summary>
        /// Resolved in InitMoreAfterTheFirstSceneIsLoaded. Stays null in Uninit if the first scene
        /// never finished loading.
        /// </summary>
        EpisodesManager episodesManager;

        /// <summary>
        /// Finishes startup after the first scene is in place. It moves the slider from 0.8 to 1,
        /// yielding a frame between groups. It sets up episodes, pending level-up popups, the back
        /// button, the HUD, reward drops, the sidebar, conversations and quest state, then invokes
        /// the Init callback.
        /// </summary>
        IEnumerator InitMoreAfterTheFirstSceneIsLoaded(SceneSwitchParams para)
        {
            assetLoadingView.SetSlider(0.8f);
            yield return null;
            SubstituteRomanticInterest();
            timeProvider.LogTime("GameController: SubstituteRomanticInterest ");

            inputController = this.Resolve<InputManager>();
            episodesManager = this.Resolve<EpisodesManager>();
            episodesManager.Init();
            assetLoadingView.SetSlider(0.85f);

            yield return null;

            timeProvider.LogTime("GameController: EpisodesManager init ");

            ReloadCounter.Reloaded();

            timeProvider.LogTime("GameController: Reload counter ");

            // Popups for relationship and XP rewards still pending from an earlier session are
            // offered here, after the scene exists.
            relationshipManager.TryToShowLevelUpPopupIfPendingRelationshipRewardsExist();
            xpManager.TryToShowLevelUpPopupIfPendingXPRewardsExist();

            timeProvider.LogTime("GameController: RelationShip manager and Xp manager ");

            backButtonManager = this.Resolve<IBackButtonManager>();
            backButtonManager.Init();
            timeProvider.LogTime("GameController: Backbutton manager init ");

            Transform gameUIPanel = this.Resolve<GameUIPanelView>().transform;
            Transform loadingPanel = this.Resolve<LoadingPanelView>().transform;
            Transform worldCanvas = this.Resolve<WorldUICanvasView>().transform;

            hudView = widgetManager.Show<HudView>(gameUIPanel, false, true);
            hudView.UpdateView();
            hudView.HandlerOnSceneLoaded(para);

            assetLoadingView.SetSlider(0.9f);
            yield return null;

            timeProvider.LogTime("GameController: HUD inited ");


            rewardDropItemsView = widgetManager.Show<RewardDropItemsView>(worldCanvas, false, true, true);
            Vector3 pos = rewardDropItemsView.transform.position;
            // Only the z position changes, to -300, and x and y are kept.
            rewardDropItemsView.transform.position = new Vector3(pos.x, pos.y, -300f);
            timeProvider.LogTime("GameController: Reward drops inited ");
            timeProvider.LogTime("GameController: Bot & Debug controller inited and SocialSystemLoadingView created ");

            sidebarManager = this.Resolve<SidebarManager>();
            sidebarManager.Init();
            timeProvider.LogTime("GameController: SidebarManager inited");

            conversationManager = this.Resolve<ConversationManager>();
            conversationManager.Init();
            timeProvider.LogTime("GameController: ConversationManager inited");

            assetLoadingView.SetSlider(0.95f);

            yield return null;

            // Quest state is initialized only now, after the HUD and conversation manager exist.
            questStateManager.Init(globalModel.questsModel, globalModel.user);

            gateQuestReminderTutorial = new GateQuestReminderTutorial();
            gateQuestReminderTutorial.Inject();
            gateQuestReminderTutorial.Init();

            timeProvider.LogTime("GameController: QuestStateManager inited");

            assetLoadingView.SetSlider(1f);
            yield return null;

            gameInitializedEvent.Dispatch();

            timeProvider.LogTime("GameController: After gameInitalized event");
            
            // The intro system starts only when no IntroSequence checkpoint is stored, so it runs
            // at most until that checkpoint exists.
            ICheckpointModel checkPointsModel = this.Resolve<ICheckpointModel>();
            if (!checkPointsModel.Get("IntroSequence", out _))
            {
                IntroSystemManager introSystemManager = new IntroSystemManager();
                introSystemManager.Inject();
                introSystemManager.Init();
            }
            yield return null;
            // The loading screen fades out after the Init callback and intro setup. Input is
            // initialized only after that.
            assetLoadingView.FadeOut();

            viewModel.DispatchOnUpdateTutorial();

            InputManager inputManager = this.Resolve<InputManager>();
            inputManager.Init();
            rewardDropItemsView.AdjustGroundCollider();
            // Final wait of three seconds, with nothing after it in this coroutine.
            yield return new WaitForSeconds(3f);
        }

        /// <summary>
        /// Delay in seconds before the transition window hides after a scene is processed.
        /// StartOpenScene overwrites it on every switch, including the first one from Start, and
        /// HandleSceneLoadedAfterDelay resets it to 0 after using it.
        /// </summary>
        private float loadingTime = 3f;
        void QuestsManagerLoadingCompleted()
        {
            timeProvider.LogTime("33");
            CoroutineExecutor.StartCoroutine(HandleSceneLoadedAfterDelay(loadingTime));
        }

        /// <summary>
        /// Waits the given delay, then resets loadingTime to 0 and hides the transition window. For
        /// example, a switch with loadingTime 2 keeps the window up 2 seconds after the scene is
        /// processed.
        /// </summary>
        IEnumerator HandleSceneLoadedAfterDelay(float delay)
        {
            timeProvider.LogTime("34");

            yield return new WaitForSeconds(delay);
            loadingTime = 0f;
            locationTransitionView.Hide();

            timeProvider.LogTime("35");
        }

        #region Store
        /// <summary>
        /// Maps store events to popups. An in-progress popup follows PurchaseInProgress. Failures
        /// and cancels hide the in-progress popup and every other popup, and a failure then shows
        /// its error message.
        /// </summary>
        void HandleStoreProviderEvents() 
        {
            var store = this.Resolve<IStoreProvider>();
            store.OnPurchaseStateChanged += () =>
            {
                if(store.PurchaseInProgress)
                {
                    popupManager.Show<PurchaseInProgressPopup>(null, true, false);
                }
                else
                {
                    popupManager.Hide<PurchaseInProgressPopup>();
                }
            };
            store.onRealMoneyPurchaseComplete += ApplyPurchaseToModel;            
            store.onPurchaseFailed += (item, msg) =>
            {
                popupManager.Hide<PurchaseInProgressPopup>();
                popupManager.HideAll();
                string errorMsg = store.GetErrorMessage(msg);
                // The error popup is shown after the end of the current frame, so it appears after
                // the HideAll call above.
                CoroutineExecutor.StartCoroutine(ShowOKPopupWithDelay(errorMsg));
            };

            store.onPurchaseCanceled += item =>
            {
                popupManager.Hide<PurchaseInProgressPopup>();
                popupManager.HideAll();
            };
            store.OnGetProductsError += error =>
            {
            };
        }
       
        /// <summary>
        /// Builds a transaction command against the configured purchase items. If it reports
        /// execution errors, each one is logged and nothing is applied. Otherwise it is executed
        /// and the model is saved immediately through ForceSave.
        /// </summary>
        public void ApplyPurchaseToModel(PurchaseItem item, StoreTransaction transaction)
        {
            ApplyStoreTransactionCommand command = new ApplyStoreTransactionCommand(transaction, this.Resolve<Config>().PurchasesItems);
            command.Inject();
            var errors = command.ExecutionErrors;
            if(errors.Length > 0)
            {
                foreach(var err in errors)
                {
                    UnityEngine.Debug.Log(err.message);
                }
                return;
            }
            commandExecutor.Execute(command);

            ForceSave();
        }
        
        IEnumerator ShowOKPopupWithDelay(string msg)
        {
            yield return new WaitForEndOfFrame();

            IOkPopUp okPopup = popupManager.Show<IOkPopUp>(null, true, true, false);
            okPopup.SetData("Oops!", msg, null, null, null, string.Empty);
            okPopup.AlwaysClickablePopup = true;
        }
        #endregion

        /// <summary>
        /// Hides the HUD button panel while the switch runs and restores it afterwards. Because of
        /// the hudView checks, it also works during the first open at startup, before the HUD
        /// exists.
        /// </summary>
        public IEnumerator OpenScene(SceneSwitchParams e)
        {
            assetLoadingView.SetSlider(0.7f);
            if(hudView != null)
            {
                hudView.ButtonsPanelVisible = false;
            }

            yield return CoroutineExecutor.StartCoroutine(StartOpenScene(e)).coroutine;

            if(hudView != null)
            {
                hudView.ButtonsPanelVisible = true;
            }
            viewModel.DispatchOnUpdateTutorial();
        }
        /// <summary>
        /// Reopens the current scene directly through StartOpenScene. Unlike OpenScene, it does not
        /// hide the HUD buttons or refresh the tutorial.
        /// </summary>
        public void ReloadScene() {
            SceneSwitchParams para = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
            para.sceneName = viewModel.CurrentSceneConfig.SceneName;
            CoroutineExecutor.StartCoroutine(StartOpenScene(para));
        }

        /// <summary>
        /// A complete quest that needs no clue ends its event. Otherwise the active quest is
        /// cleared, the scene switch is started and the quest event is reset.
        /// </summary>
        void ContinueButtonClickHandler(QuestModel quest, SceneSwitchParams e)
        {
            IResourceUtils resourceUtils = this.Resolve<IResourceUtils>();
            if(quest.IsQuestComplete(globalModel.checkpointModel, resourceUtils, config.Game) && !quest.NeedToFindClue)
            {
                quest.EndQuestEvent();
            }
            else
            {
                viewModel.quests.ActiveQuest = null;
                CoroutineExecutor.StartCoroutine(StartOpenScene(e));
                quest.ResetQuestEvent();
            }
        }
        /// <summary>
        /// Prepares a scene switch. It saves the target as the current scene and shows the
        /// transition window with the switch's message and prefab, or a tip message when no message
        /// is given. It also clears the active quest and collects pending drops before waiting and
        /// loading.
        /// </summary>
        private IEnumerator StartOpenScene(SceneSwitchParams e) {

            sceneManager.SaveCurrentScene(e.sceneName);

            // With the fast bot enabled the loading time is forced to 0, so only the fade-in time
            // remains.
            if(viewModel.fastBot)
            {
                e.loadingTime = 0;
            }

            // Stored before the fade-in time is added below, so the post-load hide delay excludes
            // it. For example, loadingTime 2 with fadeInTime 0.5 waits 2.5 seconds before loading
            // and 2 seconds after processing.
            loadingTime = e.loadingTime;

            locationTransitionView.SetData(e.message, e.prefab);
            viewModel.quests.TransitionWindowVisible = true;

            if(string.IsNullOrEmpty(e.message))
            {
                tipMessagesManager.SetMessage(locationTransitionView.tipText);
            }
            viewModel.quests.ActiveQuest = null;
            resUtils.CollectPendingDropItems(true);
            e.loadingTime += locationTransitionView.fadeInTime;

            yield return CoroutineExecutor.StartCoroutine(OpenSceneWithDelay(e)).coroutine;
        }

        /// <summary>
        /// Waits the switch's total loading time, then requests the load and waits for it to
        /// finish.
        /// </summary>
        private IEnumerator OpenSceneWithDelay(SceneSwitchParams e)
        {
            yield return new WaitForSeconds(e.loadingTime);
            yield return CoroutineExecutor.StartCoroutine(RequestLoadScene(e)).coroutine;
        }

        private IEnumerator RequestLoadScene(SceneSwitchParams e)
        {
            // The camera is told about the switch before the scene manager starts loading.
            cameraManager.HandleSceneOpen();
            yield return CoroutineExecutor.StartCoroutine(sceneManager.LoadScene(e)).coroutine;
        }

        /// <summary>
        /// Releases subsystems and removes this controller's event subscriptions, checking each
        /// reference for null. This lets it run after a partial startup, for example from
        /// OnApplicationQuit before the first scene loaded.
        /// </summary>
        public void Uninit()
        {
            if(xpManager != null)
            {
                xpManager.OnXPLevelUp -= HandleXPLevelUp;
                xpManager.Uninit();
                xpManager = null;
            }

            if(inputController != null)
            {
                inputController = null;
            }

            if(relationshipManager != null)
            {
                relationshipManager = null;
            }

            // Tween, view model, widget, store, navigation and effect services are looked up again
            // in the container rather than read from fields.
            ITween tween = this.Resolve<ITween>();
            if(tween != null)
            {
                tween.Uninit();
            }

            GlobalViewModel globalViewModel = this.Resolve<GlobalViewModel>();
            if(globalViewModel != null)
            {
                globalViewModel.Uninit();
            }

            if(sceneManager != null)
            {
                sceneManager.Uninit();
            }

            if(questStateManager != null)
            {
                questStateManager.Uninit();
            }

            if(reminderSystemManager != null)
            {
                reminderSystemManager.Uninit();
            }
            if(gateQuestReminderTutorial != null)
            {
                gateQuestReminderTutorial.Uninit();
            }

            if(popupManager != null)
            {
                popupManager.Uninit();
            }

            IWidgetManager widgetManager = this.Resolve<IWidgetManager>();
            if(widgetManager != null)
            {
                widgetManager.Uninit();
            }

            IStoreProvider storeProvider = this.Resolve<IStoreProvider>();
            if(storeProvider != null)
            {
                storeProvider.Uninit();
            }

            INavigationManager navigationManager = this.Resolve<INavigationManager>();
            if(navigationManager != null)
            {
                navigationManager.Uninit();
            }
            
            if(episodesManager != null)
            {
                episodesManager.Uninit();
            }

            if(clickRecorderManager != null)
            {
                clickRecorderManager.Uninit();
            }

            // Scene event handlers are detached here, so a later Init on a new controller does not
            // leave this one receiving scene loads.
            if(sceneManager != null)
            {
                sceneManager.OnSceneLoaded -= HandleSceneLoaded;
                sceneManager.OnSceneModeChanged -= OnSceneModeChangedHandler;
                sceneManager.Uninit();
            }

            if(backButtonManager != null)
            {
                backButtonManager.Uninit();
            }

            if(conversationManager != null)
            {
                conversationManager.Uninit();
            }

            if(sidebarManager != null)
            {
                sidebarManager.Uninit();
            }

            if(relationshipManager != null)
            {
                relationshipManager.Uninit();
            }

            PlayerImageShopMediator imageShopMediator = this.Resolve<PlayerImageShopMediator>();
            if(imageShopMediator != null)
            {
                imageShopMediator.Dispose();
            }

            IVisualEffectsMediator effectsMediator = this.Resolve<IVisualEffectsMediator>();
            if(effectsMediator != null)
            {
                effectsMediator.Dispose();
            }

            if(crashReporter != null)
            {
                crashReporter.Dispose();
                crashReporter.OnOutOfDiskSpace -= OnOutOfDiskspaceHandler;
            }

            if(cameraManager != null)
            {
                cameraManager.Uninit();
                cameraManager = null;
            }
        }

        /// <summary>
        /// Increments the persisted reset counter and deletes the saved global model file. It
        /// resets checkpoints and the in-memory model, then reloads the game.
        /// </summary>
        public void ClearCacheAndReloadGame()
        {
            ResetCounter += 1;
            logger.Log("GameController", "Reset Game: " + ResetCounter);

            FileStorageManager fileStorageManager = this.Resolve<FileStorageManager>();
            GlobalModel globalModel = this.Resolve<GlobalModel>();
            ICheckpointHelper checkpointHelper = this.Resolve<ICheckpointHelper>();
            string[] dmc = new string[]
            {
                Hollywood.Models.GlobalModel.modelFileName
            };
            fileStorageManager.DeleteAll(dmc);
            checkpointHelper.Reset();
            globalModel.Reset();

            ReloadGame();
        }

        /// <summary>
        /// Stored in player prefs under the key ResetCounter, so the count survives reloads and
        /// restarts.
        /// </summary>
        public int ResetCounter
        {
            get { return playerPrefs.GetInt("ResetCounter"); }
            set { playerPrefs.SetInt("ResetCounter", value); }
        }

        /// <summary>
        /// Stopping the serial task queue is optional. Pass true when queued tasks must not run
        /// against the torn-down game.
        /// </summary>
        public void ReloadGame(bool stopTaskQueue = false)
        {
            if(stopTaskQueue)
            {
                this.Resolve<ISerialTaskQueue>().Stop();
            }
            UnloadAndReset();
        }

        /// <summary>
        /// Tears the running game down and restarts it. It uninitializes subsystems and views,
        /// shows the splash screen, and destroys scene objects. It then resets tweening, unloads
        /// every scene but the start scene, frees assets and memory, and calls GameStart.StartGame.
        /// </summary>
        private void UnloadAndReset()
        {
            Uninit();
            sceneManager.CurrentSceneMode = SceneMode.Normal;
            this.Resolve<IResourceManager>().Dispose();

            UIView[] views = UnityEngine.Object.FindObjectsOfType<UIView>();
            foreach(UIView view in views)
            {
                view.Uninit();
            }

            // GameStart is looked up before objects are destroyed, and it is tagged or otherwise
            // kept alive so StartGame can be called at the end.
            GameStart gameStart = UnityEngine.Object.FindObjectOfType<GameStart>();
            gameStart.SetEplashScreenActive(true);

            GameObject[] goes = UnityEngine.Object.FindObjectsOfType<GameObject>();

            // Objects tagged Start are excluded. Objects carrying a LeanTween, CoroutineView or
            // StandaloneInputModule component are also kept below, so tweening, coroutine
            // execution and UI input survive the reload.
            var filteredGOs = goes
                    .FindAll(x => x.tag != "Start")
                    .ToArray();

            foreach(GameObject go in filteredGOs)
            {               
                LeanTween leanTweenComponent = go.GetComponent<LeanTween>();
                CoroutineView coroutine = go.GetComponent<CoroutineView>();
                StandaloneInputModule standalone = go.GetComponent<StandaloneInputModule>();
                if(leanTweenComponent == null && coroutine == null && standalone == null)
                {
                    UnityEngine.Object.Destroy(go);
                }
            }

            // LeanTween state is reset after the destroy pass, since the LeanTween objects
            // themselves were kept.
            LeanTween.reset();
            sceneManager.UnloadAllScenesButStart();

            Resources.UnloadUnusedAssets();
            GC.Collect();

            gameStart.StartGame();
        }

        public void OnApplicationQuit()
        {
            Uninit();
        }

        /// <summary>
        /// Serializes the global model to JSON, encrypts it and saves it with empty metadata. The
        /// calling thread blocks until the save reports success or failure, or until 5000 ms pass,
        /// whichever comes first.
        /// </summary>
        private void ForceSave()
        {
            AutoResetEvent exiting = new AutoResetEvent(false);
            SavedGameLocalStorage storage = new SavedGameLocalStorage();
            container.Inject(storage);
            string json = globalModel.ToJson();
            string metajson = "{}";
            var crypted = crypto.Encrypt(json);
            storage.SaveGame(metajson, crypted, true, () =>
            {
                exiting.Set();
            }, (x) =>
            {
                logger.Log(x);
                exiting.Set();
            });
            exiting.WaitOne(5000);
        }
        /// <summary>
        /// Decoration mode raises reward drop items to the higher sorting layer, and other modes
        /// lower them.
        /// </summary>
        void OnSceneModeChangedHandler(SceneMode sceneMode)
        {
            UpdateDropItemSortingLayer(sceneMode == SceneMode.Decoration);
        }

        void SetFullScreenPopupEnabled(bool value)
        {
            UpdateDropItemSortingLayer(value);
        }

        /// <summary>
        /// True maps to sorting layer 8 and false to layer 1. The call does nothing before the
        /// reward drop view has been created.
        /// </summary>
        void UpdateDropItemSortingLayer(bool value)
        {
            if(rewardDropItemsView != null)
            {
                int value2 = value ? 8 : 1;
                rewardDropItemsView.SetSeortingLayer(value2);
            }
        }

        /// <summary>
        /// Shows at most one custom popup per call: the first ref in list order that
        /// ShowCheckCustomPopup accepts. A null or empty list does nothing, and a missing
        /// checkpoint model throws.
        /// </summary>
        void HandleCustomPopup(List<CustomPopupRef> customPopupRefs)
        {
            if(customPopupRefs != null && customPopupRefs.Count > 0)
            {
                ICheckpointModel checkpointModel = this.Resolve<ICheckpointModel>();
                if(checkpointModel != null)
                {
                    foreach(var customRef in customPopupRefs)
                    {
                        bool executed = ShowCheckCustomPopup(checkpointModel, customRef);
                        if(executed) break;
                    }
                }
                else
                {
                    throw new Exception("checkpoints is null in Popview (HideComplete)");
                }
            }
        }

        /// <summary>
        /// The checkpoint key is the prefix QuestUIItemClicked_ plus the popup tag, for example
        /// QuestUIItemClicked_shop for the tag shop. The popup is shown only when no checkpoint is
        /// stored under that key and the ref has property values. The UIItemClickedCommand then
        /// runs with that tag.
        /// </summary>
        private bool ShowCheckCustomPopup(ICheckpointModel checkpointModel, CustomPopupRef customPopupRef)
        {
            checkpointModel.Get("QuestUIItemClicked_" + customPopupRef.popupTag, out CheckpointVO savedCP);
            if(savedCP == null && customPopupRef.popUpValues != null)
            {
                IPopUpView newPopView = popupManager.Show(customPopupRef.popUp as UIView, null, true, true);
                newPopView.SetProperties(customPopupRef.popUpValues);
                commandExecutor.Execute(new UIItemClickedCommand(customPopupRef.popupTag, checkpointModel));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a low disk space message built from localization keys, unless an OK popup is
        /// already shown. Repeated events therefore do not stack popups.
        /// </summary>
        void OnOutOfDiskspaceHandler()
        {
            if(popupManager.IsShown<IOkPopUp>() == false)
            {
                IOkPopUp okPopup = popupManager.Show<IOkPopUp>(null, true, true, false);
                okPopup.SetData("service.lowdiskspace.title", "service.lowdiskspace.message", () => { }, null, null, string.Empty);
            }
        }
    }
}
