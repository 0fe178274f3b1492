/*
 * Points the player at the button in the quest activation popup for a repeatable quest. isActive
 * checks the quest type, loaded scene objects and the absence of the global map, a conversation
 * and a ringing phone. It then delegates the target to GetTargetObject, so the step is active only
 * while that popup is open. The helper text is one fixed localization key for every quest.
 */
using UnityEngine;
using Hollywood.Views.QuestsViews;
using Hollywood.Views.QuestsViews.Repeatable;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.IoC;

using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;
using UnityEngine.UI;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    /// <summary>
    /// State for telling the player they should choose a character for a repeatable quest
    /// </summary>
    public class TutorialHelperStateRepeatableQuestSelectCharacter : TutorialHelperState
    {

        public TutorialHelperStateRepeatableQuestSelectCharacter()
        {

        }

        /// <summary><see cref="TutorialHelperState.isActive"/></summary>
        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            if (sensors.quest.config.type == QuestTypeEnum.Repeatable &&
                sensors.currentQuestSceneObjects.Length > 0 &&
                !sensors.viewModel.GlobalMapShown &&
                !sensors.viewModel.quests.ConversationShown &&
                !sensors.viewModel.quests.PhoneIsRinging)
            {
                // A null target means no activation popup is shown, which keeps the step inactive.
                targetObject = GetTargetObject(sensors);
                if (targetObject != null)
                {
                    return true;
                }
            }

            targetObject = null;
            return false;
        }

        /// <summary><see cref="TutorialHelperState.IsSwipeArrowActive"/></summary>
        public override bool IsSwipeArrowActive(TutorialStateSensors sensors) { return true; }

        public override RectTransform GetTargetObject(TutorialStateSensors sensors)
        {
            var npcPopup = sensors.popUpManager.Get<QuestActivatePopup>();
            if (npcPopup != null)
            {
                // Side effect on every call: the popup's next-button panel is hidden, leaving the
                // first Button found in the popup as the one the tutorial points at.
                npcPopup.popupNextButtonWidgetPanel.gameObject.SetActive(false);
                return npcPopup.GetComponentInChildren<Button>().As<RectTransform>();
            }
            return null;
        }

        /// <summary><see cref="TutorialHelperState.GetHelperText"/></summary>
        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            return "tutorial.step.choose_character".Translate();
        }

    }
}
