/*
 * Places a career gear pin whose image view is a CareerItemView loaded by type. Init subscribes to
 * that view's click event after base initialization. In Decoration mode the click handler returns
 * without acting.
 */
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using Hollywood.Views.CareerViews;

using UnityEngine;

namespace Hollywood.Views.PlayerImageViews
{
    public class CareerGearItemPin : PlayerImagePin
    {
        [Inject] private PopUpManager popupManager;
        [Inject] private IResourceManager resourceManager;
        [Inject] private IScenesManager scenesManager;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private GameUIPanelView gameUIPanel;

        public override void Init()
        {
            base.Init();

            // The cast assumes the image view is the CareerItemView that GetImageView loads; any
            // other type gives null here.
            var view = furnitureImage as CareerItemView;
            view.OnClickAction += OnClickHandler;
        }

        protected override PlayerImageItemView GetImageView(Transform parent)
        {
            return resourceManager.LoadAndInstantiate(typeof(CareerItemView), parent, out _) as PlayerImageItemView;
        }

        private void OnClickHandler()
        {
            if (scenesManager.CurrentSceneMode == SceneMode.Decoration)
            {
                return;
            }
        }
    }
}
