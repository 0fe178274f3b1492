/*
 * Tutorial step for a furniture purchase quest that highlights the decoration shop's Done button.
 * It applies once the quest's item is selected and purchased, with no popup open and the player in
 * decoration mode in the item's scene. The shop view is looked up once and kept in shopView. Each
 * call to isActive that returns true also starts a coroutine that slides a reward drop item to the
 * camera's x after two seconds. Input, the back button and camera swipes are blocked.
 */
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    using Hollywood.Views.DecorationViews;
    using FenbeVex.Configs;
    using FenbeVex.Game.PlayerImageSystem;
    using FenbeVex.IoC;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.SceneSystem;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using FenbeVex.Utilities.Tweening;
    using FenbeVex.UserResourceEngine;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialHelperStateClickOkInFurnitureShop : TutorialHelperState
    {
        [Inject]
        private ITween tween;
        [Inject]
        private PopUpManager popupManager;
        private DecorationShopView shopView;

        public TutorialHelperStateClickOkInFurnitureShop()
        {
        }

        /// <summary>
        /// Waits 2 seconds, then tweens the first RewardDropItemView found from its own x to the
        /// main camera's x over 0.5 seconds, linearly, keeping y and z. For example, an item at x
        /// 300 with the camera at x 0 ends at x 0. If no item exists, nothing moves.
        /// </summary>
        private IEnumerator MakeDropmItemCentered()
        {
            yield return new WaitForSeconds(2f);
            RewardDropItemView item = UnityEngine.Object.FindObjectOfType<RewardDropItemView>();
            if (item != null)
            {
                float camPosX = Camera.main.transform.position.x;
                TweenTask[] tasks = new TweenTask[] { new TweenTask(item.transform.position.x, camPosX, delegate (float x) {
                    // A destroyed Unity object compares equal to null, so this check skips updates
                    // once the item is gone.
                    if ((item != null) && (item.transform != null))
                    {
                        item.transform.position = new Vector3(x, item.transform.position.y, item.transform.position.z);
                    }
                }) };
                this.tween.Move(tasks, 0.5f, TweenType.linear, null);
            }
        }

        public override bool BackButtonBlocker() => 
            true;

        public override bool CanSwipeCamera() => 
            false;

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors) => 
            sensors.localization.Get("tutorial.step.select_furniture_item");

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if (!this.popupManager.PopupActive && (sensors.quest.config.goalType == QuestGoalType.FurnitureItemPurchase))
            {
                HomeItemConfig b = sensors.quest.config.itemToPurchase;
                bool flag = (sensors.sceneMode == SceneMode.Decoration) && (b.location.SceneName == sensors.curSceneName);
                // A destroyed view compares equal to null in Unity, so it is searched for again.
                if (this.shopView == null)
                {
                    this.shopView = UnityEngine.Object.FindObjectOfType<DecorationShopView>();
                }
                if (flag && ((this.shopView != null) && (this.shopView.selectedItem != null)))
                {
                    // The step applies only when the selected entry's config equals the quest's
                    // itemToPurchase and that entry is marked Purchased.
                    HomeItemConfig item = this.shopView.selectedItem.StoreItem.ImageItem.item;
                    DecorationItem storeItem = this.shopView.selectedItem.StoreItem;
                    if (((item == b) && storeItem.Purchased) && ((item == b) && storeItem.Purchased))
                    {
                        targetObject = this.shopView.DoneButton.As<RectTransform>();
                        CoroutineExecutor.StartCoroutine(this.MakeDropmItemCentered(), null);
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;
    }
}
