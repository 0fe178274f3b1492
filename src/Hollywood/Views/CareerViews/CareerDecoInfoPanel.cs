/*
 * Shows a career info panel next to a selected furniture pin, with the career name, icon and two
 * reward amounts. Init builds and injects its own CareerViewModel for the career of the item's
 * first gear bonus and fills the panel from it. Then UpdatePosition places the panel to one side
 * of the furniture and sets the matching arrow and pivot. Uninit disposes the view model that Init
 * created.
 */
using Hollywood.Views.DecorationViews;
using Hollywood.Views.PlayerImageViews;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    public class CareerDecoInfoPanel : UIView, Injectable
    {
        [Inject] private ICameraManager cameraManager;
        [SerializeField] private FenbeVex.UI.StandardText title;
        [SerializeField] private Image careerIcon;
        [SerializeField] private RewardPanelView reward1;
        [SerializeField] private RewardPanelView reward2;

        [SerializeField] private Transform arrowLeft;
        [SerializeField] private Transform arrowRight;

        /// <summary>
        /// Created by Init and owned by this panel, so Uninit disposes it.
        /// </summary>
        private CareerViewModel viewModel;

        public CareerDecoInfoPanel()
        {
        }

        public void Init(PlayerImagePin selectedPlayerImagePin, HomeItemConfig homeItem)
        {
            // Only the first gear bonus entry is read; an empty careerGearBonus array throws here.
            viewModel = new CareerViewModel(homeItem.careerGearBonus[0].careerType);
            // The model needs its dependencies injected before Init can read the career config.
            InjectableExtensions.Inject(viewModel, null);
            viewModel.Init();
            title.TextKey = viewModel.CareerName;
            GameResourceConfig rewardResourceCashConfig = homeItem.careerGearBonus[0].CareerCashConfig;
            GameResourceConfig rewardResourceFollowerConfig = homeItem.careerGearBonus[0].CareerFollowerConfig;
            careerIcon.sprite = viewModel.CareerConfig.CareerTooltipIcon;
            // Cash is shown with the resource's sprite and followers with its drop-item sprite,
            // both in the form "+amount".
            reward1.UpdatePanel(true, homeItem.careerGearBonus[0].CareerCashBonus, "+{0}", rewardResourceCashConfig.sprite);
            reward2.UpdatePanel(true, homeItem.careerGearBonus[0].CareerFollowerBonus, "+{0}", rewardResourceFollowerConfig.dropItemSprite);

            UpdatePosition(selectedPlayerImagePin);
        }

        public override void Uninit()
        {
            base.Uninit();
            if (viewModel != null)
                viewModel.Dispose();
        }

        private void UpdatePosition(PlayerImagePin selectedPlayerImagePin)
        {
            RectTransform componentRect = transform as RectTransform;
            RectTransform furnitureRect = selectedPlayerImagePin.Furniture.transform as RectTransform;
            // x is the furniture position plus its rect's right edge, the point where the panel
            // would sit on the right.
            float x = furnitureRect.position.x + furnitureRect.rect.xMax;
            float xBound = cameraManager.GetBoundsPositionXGlobal(x);
            // When the returned bound is below x, the panel flips to the left of the furniture,
            // pivots on its right edge and shows the right arrow.
            if (xBound < x)
            {
                arrowLeft.gameObject.SetActive(false);
                arrowRight.gameObject.SetActive(true);
                // The left-side x mirrors the right-side one: the furniture position minus the
                // same xMax.
                xBound = furnitureRect.position.x - furnitureRect.rect.xMax;
                componentRect.SetPivot(PivotPresets.MiddleRight);
            }
            else
            {
                arrowLeft.gameObject.SetActive(true);
                arrowRight.gameObject.SetActive(false);
                // Here the bound from the camera manager is used as the x position, not x itself.
                componentRect.SetPivot(PivotPresets.MiddleLeft);
            }
            float y = GetYPosition(componentRect, furnitureRect);
            Position = new Vector3(xBound, y, furnitureRect.position.z);
        }

        private float GetYPosition(RectTransform componentRect, RectTransform itemRect)
        {
            // yTop is the top of the panel if it were centred on the item; the camera manager
            // returns the bound for that point.
            float yTopPos = itemRect.position.y + componentRect.sizeDelta.y / 2;
            float yBottompPos = cameraManager.GetBoundsPositionY(yTopPos);
            // The gap between the two is taken off the item's y; for example, item y 2 and panel
            // height 4 give yTop 4, and a returned bound of 3 gives offset 1 and y 1.
            float offset = Mathf.Abs(Mathf.Abs(yTopPos) - Mathf.Abs(yBottompPos));
            float newPos = itemRect.position.y - offset;
            return newPos;
        }
    }
}
