/*
 * Wires the career feature into the game. RegisterServices binds the career model, tasks and
 * helpers in the container, and Init, which needs RegisterServices to have run first, resolves and
 * starts them. The state lives in static fields, so the container and the objects created during
 * registration are shared by every CareerSystem instance and read later by Init. Init injects and
 * initializes the model before the sidebar controller and the notifications model, which both
 * receive it.
 */
using System;
using Hollywood.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game.CareerSystem.Notifications;
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerSystem : IDisposable, IFeatureInitialization, IServiceRegistration
    {
        private static CareerModel model;
        private static SidebarSharedDetails<CareerJobViewModel> sidebarSharedDetails;
        private static CareerSidebarViewController sidebarViewController;
        private static IContainer container;
        private static FollowerLevelupViewController followerLevelupViewController;
        private static CareerNotificationsesModel notificationsesModel;
        private static CareerTutorialHelper careerTutorialHelper;

        public CareerSystem()
        {
        }

        public void RegisterServices(IContainer container)
        {
            // Init casts the resolved ICareerModel to CareerModel, which depends on this binding
            // to the concrete class.
            container.RegisterSingelton<ICareerModel, CareerModel>(true);
            container.RegisterSingelton<CareerTrackingHelper>();
            container.Register<IWaitForLocationTask, WaitForLocationTask>();
            container.Register<IWaitForGameInitializedTask, WaitForGameInitializedTask>();
            container.Register<ICareerShowExecutionTask, CareerShowExecutionTask>();
            careerTutorialHelper = new CareerTutorialHelper();
            container.RegisterSingelton<ICareerTutorialHelper>(careerTutorialHelper);

            sidebarSharedDetails = new SidebarSharedDetails<CareerJobViewModel>();

            container.RegisterSingelton<ISidebarSharedDetails<CareerJobViewModel>>(sidebarSharedDetails);
            container.RegisterSingelton<IFollowerLevelupHandler, FollowerLevelupHandler>(true);
            notificationsesModel = new CareerNotificationsesModel();
            container.RegisterSingelton<Notifications.ICareerNotificationsModel>(notificationsesModel);
            // Stored statically because Init takes no container argument and resolves everything
            // through this field.
            CareerSystem.container = container;
        }

        public void Init()
        {
            var trackingHelper = container.Resolve<CareerTrackingHelper>();
            trackingHelper.Init();
            model = container.Resolve<ICareerModel>() as CareerModel;
            // The model is injected and its Init is run here, before the sidebar controller and
            // the notifications model receive it.
            model.Inject(null);
            model.Init();
            careerTutorialHelper.Init();
            var handler = container.Resolve<UserResourceEngine.Utils.IResourceUtils>();
            var followerPointsDelagate = new FollowerPointsUpdateDelegate();
            followerPointsDelagate.Inject(null);
            // Follower point changes are routed to the delegate's handler through the resource
            // utilities, keyed by the FollowerPoints resource type.
            handler.AddDelegate(UserResourceEngine.Configs.GameResourceType.FollowerPoints, followerPointsDelagate.AddFollowerValueHandler);

            var config = container.Resolve<Config>();
            var levelupHandler = container.Resolve<IFollowerLevelupHandler>() as FollowerLevelupHandler;
            // The level-up handler gets its rewards from the game config before the view
            // controller is built on top of it.
            levelupHandler.Init(config.Game.careerLevelupRewards);
            followerLevelupViewController = new FollowerLevelupViewController();
            followerLevelupViewController.Init(levelupHandler);
            
            // The sidebar details path is set before the sidebar controller is created and
            // initialized.
            sidebarSharedDetails.SetPath("Hollywood/Views/CareerViews/CareerSidebarDetailsItemView");

            sidebarViewController = new CareerSidebarViewController();
            container.Inject(sidebarViewController);
            sidebarViewController.Init(model);
            notificationsesModel.Init(model);
        }

        public void Dispose()
        {
        }
    }
}
