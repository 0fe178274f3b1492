/*
 * Tutorial step that points at the Buy button of the decoration confirm popup. It applies while a
 * furniture purchase quest is active and the player is in decoration mode in the scene of the item
 * to buy. It has no injected services and reads all state from the sensors. Input, the back button
 * and camera swipes are blocked.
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
    using UnityEngine;

    public class TutorialHelperStateConfirmBuyFurniture : TutorialHelperState
    {
        public TutorialHelperStateConfirmBuyFurniture()
        {
        }

        public override bool BackButtonBlocker() => 
            true;

        public override bool CanSwipeCamera() => 
            false;

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors) => 
            sensors.localization.Get("tutorial.step.confirm_buy_furniture_item");

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            // Unlike the shop and pin steps, this step needs the confirm popup to be open rather
            // than no popup at all.
            if (sensors.popUpManager.IsPopupActive<DecorationConfirmView>() && (sensors.quest.config.goalType == QuestGoalType.FurnitureItemPurchase))
            {
                HomeItemConfig b = sensors.quest.config.itemToPurchase;
                if ((sensors.sceneMode == SceneMode.Decoration) && (b.location.SceneName == sensors.curSceneName))
                {
                    // The button is read from the popup instance the manager returns.
                    targetObject = sensors.popUpManager.Get<DecorationConfirmView>().BuyButton.As<RectTransform>();
                    return true;
                }
            }
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;
    }
}
