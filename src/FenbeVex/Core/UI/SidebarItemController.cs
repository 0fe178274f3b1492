/*
 * Ties one sidebar entry's view to its model and to a details panel shared with other entries.
 * Init stores the three collaborators, subscribes to the view's click and fills the view. Each
 * click toggles Selected, which fills and locks the shared details view and has the injected
 * sidebar manager show it, or hides it again by the stored lock id. Init must run before Selected,
 * Refresh or Transform are used.
 */
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using Hollywood.Views.Sidebar;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using System;
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public class SidebarItemController<ItemDataType, DetailsDataType> : IDisposable, ISidebarItemController
    {
        public event Action<bool> OnSelectionChange;

        [Inject]
        private SidebarManager sidebarManager;
        private ISidebarItemModel<ItemDataType, DetailsDataType> model;

        private ISidebarItemView<ItemDataType> view;
        private ISidebarSharedDetails<DetailsDataType> sharedDetailsContainer;
        /// <summary>
        /// Id returned by Lock on selection and handed back to HideView on deselection.
        /// </summary>
        private int sidebarLockId;

        private bool selected;
        public bool Selected
        {
            get => selected;
            set
            {
                var changed = value != selected;
                // Setting the current value again returns here, so no second lock is taken and no
                // event fires.
                if (!changed) return;
                if (value)
                {
                    var data = model.DetailsData;
                    var detailsView = sharedDetailsContainer.GetView();
                    detailsView.SetData(data);
                    sidebarLockId = sharedDetailsContainer.Lock();
                    sidebarManager.ShowDetails(view, detailsView);
                }
                else
                {
                    sharedDetailsContainer.HideView(sidebarLockId);
                }
                // The flag changes only after the details are shown or hidden, and listeners then
                // receive the new value.
                selected = value;
                OnSelectionChange.Dispatch(value);
            }
        }

        public RectTransform Transform => view.MyRectTransform;

        public ISidebarItemView<ItemDataType> View => view;

        public void Init(ISidebarItemModel<ItemDataType, DetailsDataType> model, ISidebarItemView<ItemDataType> view, ISidebarSharedDetails<DetailsDataType> sharedDetailsContainer)
        {
            this.model = model;
            this.view = view;
            this.sharedDetailsContainer = sharedDetailsContainer;
            view.OnClickEvent += OnClickHandler;
            Refresh();
        }

        public void Destroy()
        {
            if (view == null) return;

            var animatedView = (view as ISidebarAnimatedView);
            if (animatedView != null)
            {//play an animation and then destroy
                animatedView.HideAndDestroy();
            }
            else
            {//destroy right away
                if (Transform) GameObject.Destroy(Transform.gameObject);
                Dispose();
            }
        }

        public void Dispose()
        {
            if (view != null) view.OnClickEvent -= OnClickHandler;
            if (model != null)
            {
                ((IDisposable)model).Dispose();
                model = null;
            }
        }

        public void Refresh()
        {
            view.SetData(model.ItemData);
            // The details view is shared, so an unselected item must not overwrite another item's
            // details.
            if (!Selected) return;
            sharedDetailsContainer.GetView().SetData(model.DetailsData);
        }

        private void OnClickHandler()
        {
            Selected = !Selected;
        }
    }
}
