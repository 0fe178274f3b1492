/*
 * Points the player at the decoration-mode button when a furniture-purchase quest is waiting in
 * the scene where its item belongs. isActive runs its checks in a fixed order and returns false at
 * the first one that fails: any popup, a different goal type, the global map, a scene mode other
 * than Normal, or a different scene. Only after all of these pass does it search the scene for the
 * button. While the step is active it blocks other input, shows the finger tap and stops camera
 * swipes.
 */
using UnityEngine;

using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;

using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;


namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    /// <summary>
    /// State for telling the player they should open the decoration mode
    /// </summary>
    public class TutorialHelperStateOpenDecoMode : TutorialHelperState
    {
        [Inject] private PopUpManager popupManager;

        public TutorialHelperStateOpenDecoMode()
        {

        }

        /// <summary><see cref="TutorialHelperState.isActive"/></summary>
        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            // Assigned up front because every early return below leaves the out parameter as null.
            targetObject = null;
            if (popupManager.PopupActive)
            {
                return false;
            }
            if (sensors.quest.config.goalType != QuestGoalType.FurnitureItemPurchase)
            {
                return false;
            }
            if (sensors.viewModel.GlobalMapShown)
            {
                return false;
            }
            if (sensors.sceneMode != SceneMode.Normal)
            {
                return false;
            }
            var itemToPurchase = sensors.quest.config.itemToPurchase;
            // For example, if the item's location names another scene than the one loaded, the
            // player has to travel there first, so this step waits.
            if (itemToPurchase.location.SceneName != sensors.curSceneName)
            {
                return false;
            }
            // The button is found by tag here, whereas GetTargetObject below goes through the
            // base-class lookup by object name.
            var decoButton = GameObject.FindWithTag("DecoButton");
            if (decoButton == null)
            {
                return false;
            }

            targetObject = decoButton.As<RectTransform>();
            return true;
        }

        /// <summary><see cref="TutorialHelperState.GetHelperText"/></summary>
        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            var quest_text = quest.config.tutorialQuestTexts;
            var clickDecoButton = quest_text.clickDecoButton;
            if (!string.IsNullOrEmpty(clickDecoButton))
            {
                return clickDecoButton.Translate();
            }

            // Fallback key used when the quest config gives no custom text; both paths are
            // translated.
            return "tutorial.step.tap_the_deco_button".Translate();
        }

        /// <summary><see cref="TutorialHelperStateOpenDecoMode.ShouldBlockInput"/></summary>
        public override bool ShouldBlockInput(TutorialStateSensors sensors) { return true; }

        /// <summary><see cref="TutorialHelperStateOpenDecoMode.HasFingerTapAnimation"/></summary>
        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) { return true; }

        /// <summary><see cref="TutorialHelperStateOpenDecoMode.CanSwipeCamera"/></summary>
        public override bool CanSwipeCamera() { return false; }

        /// <summary><see cref="TutorialHelperStateOpenDecoMode.GetTargetObject"/></summary>
        public override RectTransform GetTargetObject(TutorialStateSensors sensors)
        {
            return GetDecoButton();
        }
    }
}
