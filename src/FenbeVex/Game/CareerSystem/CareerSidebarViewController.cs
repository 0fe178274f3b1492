/*
 * Keeps the sidebar in step with a career model's regular and freelance jobs. Init adds an item
 * for each current job, then follows job activation and completion to add or remove items. Items
 * are cached by job config, so activating a job that already has an item only refreshes it.
 * Training jobs never get an item.
 */
namespace FenbeVex.Game.CareerSystem
{
    using System.Collections.Generic;
    using Core.UI;
    using ResourcesEngine;
    using Hollywood.Views.CareerViews;
    using Hollywood.Views.QuestsViews.Sidebar.Quests;
    using Hollywood.Views.Sidebar;
    using IoC;

    public class CareerSidebarViewController
    {
        private const string ItemTemplatePath = "Hollywood/Views/CareerViews/CareerSidebarItemView";

        [Inject] private SidebarManager sidebarManager;

        [Inject] private IResourceManager resourceManager;

        [Inject] private IContainer container;
        
        [Inject] private ISidebarSharedDetails<CareerJobViewModel> sharedDetailsContainer;

        private readonly Dictionary<CareerJobConfig, SidebarItemController<CareerJobViewModel, CareerJobViewModel>> cachedItems =
            new Dictionary<CareerJobConfig, SidebarItemController<CareerJobViewModel, CareerJobViewModel>>();

        public void Init( CareerModel careerModel )
        {
            foreach ( var job in careerModel.GetRegularAndFreelanceJobs() )
            {
                AddItem( job );
            }

            // Subscribed after the initial pass, so existing jobs come through the loop and later
            // ones through these events.
            careerModel.OnJobActived += AddItem;
            careerModel.OnJobComplete += RemoveItem;
        }

        private void AddItem( ICareerJobModel job )
        {
            if ( job.Config.JobType == CareerJobType.Training )
                return;

            SidebarItemController<CareerJobViewModel, CareerJobViewModel> item;
            // Because lookup is by config, a second job with the same config reuses the existing
            // item instead of adding a duplicate.
            if ( cachedItems.TryGetValue( job.Config, out item ) )
            {
                item.Refresh();
                return;
            }

            item = CreateItem( job );
            cachedItems.Add( job.Config, item );
            
            sidebarManager.AddItem( item );

            // Job updates refresh the item only while the job is not complete. Removal is left to
            // the OnJobComplete subscription.
            job.OnUpdate += model =>
            {
                if ( model.IsComplete )
                    return;

                item.Refresh();
            };
        }

        private void RemoveItem(ICareerJobModel job)
        {
            if ( job.Config.JobType == CareerJobType.Training )
                return;

            SidebarItemController<CareerJobViewModel, CareerJobViewModel> item;
            // A job with no cached item, such as one never added, is ignored.
            if (!cachedItems.TryGetValue( job.Config, out item ) )
                return;

            cachedItems.Remove( job.Config );
            
            sidebarManager.RemoveItem( item );
        }

        /// <summary>
        /// The item model is injected and given the job before the controller is built. The
        /// controller then receives it along with the new view and the shared details container.
        /// </summary>
        private SidebarItemController<CareerJobViewModel, CareerJobViewModel> CreateItem( ICareerJobModel job )
        {
            var itemView = CreateItemView();

            var pinsController = new CareerSidebarItemModel();
            container.Inject( pinsController );
            pinsController.Init( job );
            
            var controller = new SidebarItemController<CareerJobViewModel, CareerJobViewModel>();
            container.Inject( controller );
            controller.Init( pinsController, itemView, sharedDetailsContainer );

            return controller;
        }

        private ISidebarItemView<CareerJobViewModel> CreateItemView()
        {
            var prefab = resourceManager.Load<CareerSidebarItemView>( ItemTemplatePath );
            return UnityEngine.Object.Instantiate( prefab );
        }
    }
}
