/*
 * Tutorial step for a furniture purchase quest that points at the decoration pin matching the
 * quest item's type. It applies while no popup is open, the player is in decoration mode in the
 * item's scene and the shop has no itemType set. When it applies, isActive also moves the main
 * camera next to the pin. Input, camera swipes and the back button are blocked.
 */
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    using Hollywood.Views.DecorationViews;
    using Hollywood.Views.PlayerImageViews;
    using FenbeVex.Configs;
    using FenbeVex.Game.PlayerImageSystem;
    using FenbeVex.IoC;
    using FenbeVex.Localization;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.SceneSystem;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialHelperStateClickTheDecoPin : TutorialHelperState
    {
        [Inject]
        private PopUpManager popupManager;
        private DecorationShopView playerImageShop;

        public TutorialHelperStateClickTheDecoPin()
        {
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            TutorialQuestText tutorialQuestTexts = quest.config.tutorialQuestTexts;
            // A quest-specific clickDecoPin key is translated when it is set; otherwise the
            // generic deco pin key is translated.
            return (!string.IsNullOrEmpty(tutorialQuestTexts.clickDecoPin) ? tutorialQuestTexts.clickDecoPin.Translate() : "tutorial.step.tap_the_deco_pin".Translate());
        }

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if (!this.popupManager.PopupActive && (sensors.quest.config.goalType == QuestGoalType.FurnitureItemPurchase))
            {
                if (this.playerImageShop == null)
                {
                    // The view is cached after the first find; a destroyed view compares equal to
                    // null in Unity and is searched for again.
                    this.playerImageShop = UnityEngine.Object.FindObjectOfType<DecorationShopView>();
                }
                // True once a shop view exists with an itemType set, which ends this step.
                bool flag = (this.playerImageShop != null) && (this.playerImageShop.itemType != null);
                if (((sensors.sceneMode == SceneMode.Decoration) && (sensors.quest.config.itemToPurchase.location.SceneName == sensors.curSceneName)) && !flag)
                {
                    // Takes the first PlayerImagePin whose itemType matches the quest item's
                    // ItemType; the target is the RectTransform of its child Button.
                    PlayerImagePin pin = UnityEngine.Object.FindObjectsOfType<PlayerImagePin>().Find<PlayerImagePin>(x => x.itemType == sensors.quest.config.itemToPurchase.ItemType, null);
                    targetObject = pin.GetComponentInChildren<Button>().As<RectTransform>();
                    Camera main = Camera.main;
                    // The camera jumps without a tween to 100 units right of the target and keeps
                    // its y and z: a pin at x 250 puts the camera at x 350.
                    main.transform.position = new Vector3(targetObject.transform.position.x + 100f, main.transform.position.y, main.transform.position.z);
                    return true;
                }
            }
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;

        public override bool CanSwipeCamera() => 
            false;

        public override bool BackButtonBlocker() => 
            true;
    }
}
