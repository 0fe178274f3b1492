/*
 * Wires the romance feature into the game in two phases: RegisterServices binds its interfaces to
 * implementations in the container, and Init starts the feature using the injected services. The
 * leaderboard step reads the tier from the romance model, so romanceModel.Init runs first.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Game.DynamicPins;
using FenbeVex.Game.StateMachines;
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;
using FenbeVex.QuestEngine;
using FenbeVex.ResourcesEngine;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Registers the pin group and romance services; Init loads the romance configs and starts the
    /// romance state machine, the thermometer and the leaderboard.
    /// </summary>
    public class RomanceSystem : IFeatureInitialization, IServiceRegistration
    {
        /// <summary>
        /// Resource path of the controller state machine, which is instantiated under the game
        /// canvas with the name in GameObjectName.
        /// </summary>
        private const string StateMachineAsset = "Data/RomanceConfigs/StateMachines/RomanceFSM";
        private const string GameObjectName = "RomanceController";
        private const string romanceSidebarDetailsPath = "Hollywood/Views/RomanceViews/Sidebar/RomanceSidebarDetailsItemView2";

        [Inject] private IContainer container;
        [Inject] private IRomanceModel romanceModel;        
        [Inject] private IStateMachineHelper stateMachineHelper;
        [Inject] private GameCanvasView gameCanvasView;
        [Inject] private ICommandExecutor commandExecutor;

        public void RegisterServices(IContainer container)
        {
            // The pin group config and view are the only registrations here that pass true.
            container.RegisterSingelton<IScriptableObjectConfig<PinGroupViewConfig>, PinGroupViewConfigContainer>(true);
            container.RegisterSingelton<IPinGroupView, PinGroupView>(true);
            container.RegisterSingelton<IRomanceCharactersLibrary, RomanceCharactersLibrary>();
            container.RegisterSingelton<IRomanceTaskLibrary, RomanceTaskLibrary>();
            container.RegisterSingelton<IRomancePinConfigsCollection, RomancePinConfigsCollection>();
            container.RegisterSingelton<IDatePreparationPinConfigsCollection, DatePreparationPinConfigsCollection>();
            container.RegisterSingelton<IRomancePinWavesGeneratorFactory, RomancePinWavesGeneratorFactory>();
            container.RegisterSingelton<IRomancePinsTracking, RomancePinsTracking>();
            container.RegisterSingelton<IRomanceTraitsHelper, RomanceTraitsHelper>();
            container.RegisterSingelton<IRomanceSidebar, RomanceSidebar>();
            container.RegisterSingelton<IPredateModel, PredateModel>();
            container.RegisterSingelton<IPredateModelFactory, PredateCharacterModelFactory>();
            container.RegisterSingelton<RomanceThermometerController>();
            // These two mediators use Register rather than RegisterSingelton, unlike every other
            // binding here.
            container.Register<IDatePinsMediator, DatePinsMediator>();
            container.Register<IDatePreparationPinsMediator, DatePreparationPinsMediator>();
            // The shared details object gets its prefab path set before it is registered as an
            // instance, so it is already configured when resolved.
            var sidebarDetails = new SidebarSharedDetails<RomanceSidebarDetailsData>();
            sidebarDetails.SetPath(romanceSidebarDetailsPath);
            container.RegisterSingelton<ISidebarSharedDetails<RomanceSidebarDetailsData>>(sidebarDetails);
        }

        public void Init()
        {
            romanceModel.Init();
            InitRomanceFSM();
            InitThermometer();
            InitLeaderboard();
        }

        private void InitRomanceFSM()
        {
            var fsmController = stateMachineHelper.InstantiateStateMachine(GameObjectName, StateMachineAsset, gameCanvasView.transform);
        }

        private void InitThermometer()
        {
            // Resolved from the container instead of injected; it is registered as a singleton in
            // RegisterServices.
            var thermometer = container.Resolve<RomanceThermometerController>();
            thermometer.Init();
        }

        private void InitLeaderboard()
        {
            // The tier config for the model's current leaderboard tier feeds the points command.
            // The command is injected by hand before the executor runs it.
            var romanceLeaderboardTierConfig = romanceModel.GetLeaderboardTierConfig(romanceModel.LeaderboardTier);
            var romanceLeaderboardPointsCommand = new RomanceLeaderboardPointsCommand(romanceLeaderboardTierConfig);
            romanceLeaderboardPointsCommand.Inject();
            commandExecutor.Execute(romanceLeaderboardPointsCommand);
        }
    }
}
