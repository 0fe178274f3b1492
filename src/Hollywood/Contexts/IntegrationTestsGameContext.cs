/*
 * Fills a dependency container for integration test runs. Configure registers logging, events,
 * localization, task queues, storage, networking, asset bundles, notifications, quests, clothes,
 * social and store services, most as singletons, and MapPrefabs maps view interfaces to concrete
 * view types. Order matters because some services are resolved, injected or started inside
 * Configure itself: the task queues, file storage, crash reporter, resource manager and
 * notification providers. Each of those must come after the registrations it needs. Configure ends
 * by building a Config and a GlobalModel directly and handing the model to the command executor.
 */
using FenbeVex.AssetLoadingSystem;
using FenbeVex.BotSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.Network;
using FenbeVex.Core.Notifications.LocalNotifications;
using FenbeVex.Core.Notifications.PushNotifications;
using FenbeVex.Core.Store.Prices;
using FenbeVex.Core.Tasks;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.CommonUI;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.Localization;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.Game.QuestEngine;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.Game.TipMessagesSystem;
using FenbeVex.Graphic.PhotoBoothItems;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LanguageSystem;
using FenbeVex.LocationSystem;
using FenbeVex.Logging;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ReminderSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.SceneSystem;
using FenbeVex.StorageSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.Utilities.Tweening;
using System;
using Assets.Hollywood.Views;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using Hollywood.Configs;
using Hollywood.Controllers;
using Hollywood.Managers;
using Hollywood.Models;
using Hollywood.Views;
using Hollywood.Views.ClueView;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.IntroSystem;
using Hollywood.Views.LocationSystem;
using Hollywood.Views.PlayerImageViews;
using Hollywood.Views.QuestsViews;
using Hollywood.Views.QuestsViews.Tasks;
using Hollywood.Views.QuestsViews.Rewards;
using Hollywood.Views.Relationship;
using Hollywood.Views.StoreViews;
using FenbeVex.Audio;
using FenbeVex.ClickRecorderSystem;
using FenbeVex.Core.Migration;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.StorageSystem;
using FenbeVex.Game.Clues;
using FenbeVex.Game.QuestSystem;
using FenbeVex.QuestEngine.UI;
using FenbeVex.RelationshipSystem;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using UnityEngine;

namespace Hollywood.Contexts
{
    /// <summary>
    /// Holds no fields of its own; all state it sets up lives in the container passed to Configure.
    /// </summary>
    public class IntegrationTestsGameContext : AbstractContext, Injectable
    {
        public IntegrationTestsGameContext()
        {
        }

        /// <summary>
        /// Runs as one ordered pass, and any service resolved during it must already be registered
        /// higher up in the method.
        /// </summary>
        public override void Configure(IContainer container)
        {
            container.RegisterSingelton<ITween, Tween>();
            container.Register<IStoreUrlUtility, PlayStoreUrlUtility>();
            container.RegisterSingelton<FenbeVex.StorageSystem.IMZPlayerPrefs, MZPlayerPrefs>();
            container.RegisterSingelton<ILogger, MZLogger>();
            container.RegisterSingelton<IEventManager, EventManager>();
            container.RegisterSingelton<ILocalizationManager, LocalizationManager>();
            container.RegisterSingelton<IGameLocalizationManager, GameLocalizationManager>();
            container.Register<ITimeFormatter, TimeFormatter>();
            container.RegisterSingelton<ITimeProvider, FenbeVex.Utilities.TimeUtils.TimeProvider>();
            container.RegisterSingelton<IUITaskQueue, UITaskQueue>();
            container.RegisterSingelton<ISerialTaskQueue, SerialTaskQueue>();

            // Both queues are resolved right after registration, the UI queue with Init and the
            // serial queue with Start, so their shared instances are running before any later
            // service is created.
            container.Resolve<IUITaskQueue>().Init();
            container.Resolve<ISerialTaskQueue>().Start();

            container.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>();
            container.RegisterSingelton <FenbeVex.FileStorageEngine.Scripts.FileStorageManager, FenbeVex.FileStorageEngine.Scripts.FileStorageManager>();
            // The file storage manager is resolved through the context rather than the container,
            // and Inject is called on it by hand straight away.
            FenbeVex.FileStorageEngine.Scripts.FileStorageManager fileStorageManager = this.Resolve<FenbeVex.FileStorageEngine.Scripts.FileStorageManager>();
            fileStorageManager.Inject();

            //Networking
            container.RegisterSingelton<ITransport, WWWTransport>();

            // Frame rate is capped at 30; vSyncCount is set to 0 because Unity ignores
            // targetFrameRate while vSync is on.
            Application.targetFrameRate = 30;
            QualitySettings.vSyncCount = 0;

            container.RegisterSingelton<StartupConfigModel, StartupConfigModel>();
            // The crash reporter is constructed by hand, injected, initialised with the logger and
            // only then registered as an instance. The as MZLogger cast yields null if ILogger
            // were bound to another type, so the MZLogger registration above must stay in place
            // and come first.
            FenbeVex.Logging.CrashReporter reporter = new FenbeVex.Logging.CrashReporter();
            reporter.Inject();
            reporter.Init(this.Resolve<ILogger>() as MZLogger);
            container.RegisterSingelton<ICrashReporter>(reporter);

            container.RegisterSingelton<ITrackingUtilities, TrackingUtilities>();
            container.RegisterSingelton<AspectRatioUtils, AspectRatioUtils>();
            container.RegisterSingelton<AssetBundleModel, AssetBundleModel>();
            // IResourceManager has to be registered here, before MapPrefabs below resolves it.
            container.RegisterSingelton<IResourceManager, AssetBundleResourceManager>();

            container.RegisterSingelton<IStartupConfigManager, ReleaseStartupConfigManager>();
           
            container.RegisterSingelton<IAssetBundleLoadingManager, AssetBundleLoadingManager>();
            container.RegisterSingelton<IAssetBundleLoadingManager, AssetBundleLoadingManager>();
            container.Register<IAssetBundleUpdaterManager, AssetBundleUpdaterManager>();

            //VisualCore Resources
            MapPrefabs();

            //AI
            container.RegisterSingelton<IBotPlayerController, Bot2PlayerController>();

            container.RegisterSingelton<IWidgetManager, WidgetManager>();
            // This Config singleton is a different object from the Config built with new near the
            // end of Configure.
            container.RegisterSingelton<Config, Config>();
            container.RegisterSingelton<IPriceModel, PriceModel>();
            
            //Notifications
            container.RegisterSingelton<IStoreProvider, DummyStoreProvider>();
            container.RegisterSingelton<ILocalNotificationProvider, AndroidLocalNotificationProvider>();
            //Push Notification 
            container.RegisterSingelton<IPushNotificationProvider, DummyPushNotificationProvider>();
            // The push provider is resolved and injected immediately, so its singleton exists from
            // configuration onward.
            container.Resolve<IPushNotificationProvider>().Inject();
            //Push notification end 
            container.RegisterSingelton<LocalNotificationsInGameManager, LocalNotificationsInGameManager>();
            // Resolving the local notification provider here creates it and calls
            // ClearAllNotifications on it during every Configure run.
            this.Resolve<ILocalNotificationProvider>().ClearAllNotifications();
            //Notifications End  

            container.RegisterSingelton<ICameraManager, CameraManager>();
            container.RegisterSingelton<DefaultCharacterManager, DefaultCharacterManager>();
            container.RegisterSingelton<IScenesManager, ScenesManager>();
            container.RegisterSingelton<FenbeVex.UI.PopUpManager, FenbeVex.UI.PopUpManager>();
            // The GlobalModel singleton registered here is not the one later handed to the command
            // executor; that one is created with new at the end.
            container.RegisterSingelton<GlobalModel, GlobalModel>();
            container.RegisterSingelton<GlobalViewModel, GlobalViewModel>();
            container.RegisterSingelton<LocationSystemUtils, LocationSystemUtils>();
            container.RegisterSingelton<IResourceUtils, ResourceUtils>();

            //Randomisers

            MZRandomGenerator timeChanceRandom = new MZRandomGenerator(() =>
            {
                // The delegate resolves IResourceUtils when MZRandomGenerator invokes it, not when
                // the delegate is built, so IResourceUtils must be registered by then. It returns
                // GetValue(2) + GetValue(4); for example, values 3 and 5 give 8.
                IResourceUtils resourceUtils = container.Resolve<IResourceUtils>();
                return (resourceUtils.GetValue(2) + resourceUtils.GetValue(4));
            });

            // Registered as an existing instance, so IRandomGenerator resolves to this one
            // generator with its delegate.
            container.RegisterSingelton<IRandomGenerator>(timeChanceRandom);
            container.RegisterSingelton<FenbeVex.Utilities.RandomGenerators.IRandom, MZUnityRandomGenerator>();

            container.RegisterSingelton<ICommandExecutor, CommandExecutor>();
            container.RegisterSingelton<IQuestsStateManager, QuestsStateManager>();
            container.RegisterSingelton<AudioManager, AudioManager>();
            container.RegisterSingelton<InputManager, InputManager>();
            container.RegisterSingelton<IGameController, GameController>();
            container.RegisterSingelton<AudioController, AudioController>();
           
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
            container.RegisterSingelton<IQuestUtilities, FenbeVex.QuestEngine.Utilities.QuestUtilities>();
            container.RegisterSingelton<IGrindQuestUpdater, GrindQuestUpdater>();
            container.RegisterSingelton<RewardsSystemUtils, RewardsSystemUtils>();
            container.RegisterSingelton<ConversationManager, ConversationManager>();
            container.RegisterSingelton<FenbeVex.Game.CheckpointSystem.Helpers.ICheckpointHelper, FenbeVex.Game.CheckpointSystem.Helpers.CheckpointHelper>();
            container.RegisterSingelton<FenbeVex.ReminderSystem.ReminderSystemManager, FenbeVex.ReminderSystem.ReminderSystemManager>();
            container.RegisterSingelton<FenbeVex.QuateVel.View.FakeQuestsViewHelper, FenbeVex.QuateVel.View.FakeQuestsViewHelper>();

            //Social System

            container.RegisterSingelton<ISocialSystemModel, SocialSystemModel>();
            container.RegisterSingelton<ISocialSystemDataSourceProvider, DummySocialSystemDataSourceProvider>();
            container.RegisterSingelton<IStateHelper, StateHelper>();
            container.RegisterSingelton<IRemoteStorageManager, DummyRemoteStorageManager>();
            container.RegisterSingelton<IMigrationManagerFactory, MigrationManagerFactory>();
            container.RegisterSingelton<IStorageManager, StorageManager>();

            container.RegisterSingelton<IClothesStoreModel, ClothesStoreModel>();
            container.RegisterSingelton<IResourceCommandExecutor, ResourceCommandExecutor>();
            container.RegisterSingelton<IRelationshipHelper, RelationshipHelper>();
            container.RegisterSingelton<IQuestVisualUtility, QuestVisualUtility2>();
            container.RegisterSingelton<RomanticAppointmentsMediator, RomanticAppointmentsMediator>();
            container.RegisterSingelton<RomanticAppointmentsViewModel, RomanticAppointmentsViewModel>();
            container.RegisterSingelton<EpisodesManager, EpisodesManager>();
            container.RegisterSingelton<TipMessagesManager, TipMessagesManager>();
            container.RegisterSingelton<LanguageManager, LanguageManager>();
            container.RegisterSingelton<IClickRecorderManager, DummyClickRecorderManager>();
            container.RegisterSingelton<ClickRecorderViewModel, ClickRecorderViewModel>();

            //misc
            container.Register<IConfigUtility, ConfigUtility>();
            container.Register<IEventTriggerUnlockUIUtility, EventTriggerUnlockUIUtility>();
            container.Register<IAbstractChangeLocationButtonViewUtility, AbstractChangeLocationButtonViewUtility>();
            container.Register<IDoorIconViewUtility, DoorIconViewUtility>();
            container.Register<IRomanticAppointmentsController, RomanticAppointmentsController>();
            AssetBundleUpdaterUtility assetUpdateUtility = new AssetBundleUpdaterUtility();
            assetUpdateUtility.Inject();
            // Same hand-built pattern as the crash reporter: construct, call Inject, then register
            // the instance.
            container.RegisterSingelton<AssetBundleUpdaterUtility>(assetUpdateUtility);
            container.Register<FenbeVex.Utilities.TimeUtils.Timer, FenbeVex.Utilities.TimeUtils.Timer>();

            //commons 
            container.RegisterSingelton<ViewUtil, ViewUtil>();
            container.Register<IForceUpdateManager, DummyForceUpdateManager>();

            container.RegisterSingelton<IGameResourceModel, GameResourceModel>();
            container.RegisterSingelton<UserDataModel, UserDataModel>();
            container.RegisterSingelton<LocationModel, LocationModel>();
            container.RegisterSingelton<PlayerImageModel, PlayerImageModel>();

            // A separate Config is built here with its own new ResourceManager and ConfigUtility
            // instead of the container's registered ones. This object itself is never registered;
            // only its GameResources, Game and Characters members are.
            Config config = new Config();
            ResourceManager manager = new ResourceManager();
            ConfigUtility configUtil = new ConfigUtility();

            // Init takes ILogger, ITrackingUtilities and ITimeProvider from the container, all
            // registered earlier, so this call must stay after those registrations.
            config.Init(manager, configUtil, container.Resolve<ILogger>(), container.Resolve<ITrackingUtilities>(), container.Resolve<ITimeProvider>());
            container.RegisterSingelton<IGameResourceCollection>(config.GameResources);
            container.RegisterSingelton<GameConfig>(config.Game);
            container.RegisterSingelton<ICharacterCollectionConfig>(config.Characters);

            ICommandExecutor executor = container.Resolve<ICommandExecutor>();
            // Yields 10 on every platform except the Windows and macOS editors, where it is 0. For
            // example, an Android player gives 10 and the OSXEditor gives 0.
            int turnOffDebugAfterSeconds = (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) ? 10 : 0;
            // A fresh GlobalModel initialised with the container, distinct from the GlobalModel
            // singleton registered above; this instance is the one passed to the executor.
            GlobalModel model = new GlobalModel();
            model.Init(container);

            // The last step of Configure; since ICommandExecutor is a singleton, later resolves
            // get this initialised executor.
            executor.Init(model, turnOffDebugAfterSeconds);
        }

        /// <summary>
        /// Tells the resource manager which concrete view class to use for each view interface. It
        /// resolves IResourceManager through the context, so it can only run after that
        /// registration, as Configure does.
        /// </summary>
        private void MapPrefabs()
        {
            IResourceManager resourceManager = this.Resolve<IResourceManager>();
            resourceManager.MapInterface<IDialogButtonView, DialogButtonView>();
            resourceManager.MapInterface<IDialogButtonWithTimerView, DialogButtonWithTimerView>();
            resourceManager.MapInterface<IDialogRepeatableButtonView, Views.QuestsViews.Repeatable.DialogRepeatableQuestButtonView>();
            resourceManager.MapInterface<ITaskPinView, TaskPinView>();
            resourceManager.MapInterface<ITaskBonusPinView, TaskBonusPinView>();
            resourceManager.MapInterface<IQuestCompletedPopup, QuestCompletedPopup>();
            resourceManager.MapInterface<IQuestCompletedAltPopup, QuestCompletedAltPopup>();
            resourceManager.MapInterface<IQuestCharacterSelectionPopup, Views.QuestsViews.Repeatable.QuestCharacterSelectionPopup>();
            resourceManager.MapInterface<IQuestActivatePopup, QuestActivatePopup>();
            resourceManager.MapInterface<IRewardDropItemView, RewardDropItemView>();
            resourceManager.MapInterface<IOkPopUp, ErrorConfirmPopup>();
            resourceManager.MapInterface<IRomanticCalenderView, RomanticCalenderView>();
            resourceManager.MapInterface<IRomanticAppointmentSpeedupUnlockPopup, RomanticAppointmentSpeedupUnlockPopup>();
            resourceManager.MapInterface<IRomanticAppointmentSlotWidget, RomanticAppointmentSlotWidget>();
            resourceManager.MapInterface<IRomanticAppointmentWidget, RomanticAppointmentWidget>();
            resourceManager.MapInterface<FenbeVex.GameResourceSystem.IOutOfResourcePopup, OutOfResourcePopup>();
            resourceManager.MapInterface<IClueView, ClueView2>();
            resourceManager.MapInterface<IClueDetailView, ClueDetailView>();
            resourceManager.MapInterface<ICluePreview, CluePreview>();
            resourceManager.MapInterface<IRelationshipLevelUpPopup, NewRelationshipLevelPopup>();
            resourceManager.MapInterface<IMajorCharacterEventPopup, MajorCharacterEventPopup>();
            resourceManager.MapInterface<IIntroSystemView, IntroSystemView>();
            resourceManager.MapInterface<IStoreView, StoreView2>();
        }
    }   
}
