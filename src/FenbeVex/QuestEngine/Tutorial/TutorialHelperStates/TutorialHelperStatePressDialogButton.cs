/*
 * Points at a quest's dialog button while quest scene objects are present and no map, ringing
 * phone or conversation is shown, skipping repeatable quests. It looks up the quest's visual model
 * in the view model and uses it only when its dialog button is visible. The step is active only
 * while the quest is not yet in the Active state.
 */
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStatePressDialogButton : TutorialHelperState
    {
        public TutorialHelperStatePressDialogButton() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            if (sensors.quest.config.type == QuestTypeEnum.Repeatable)
            {
                targetObject = null;
                return false;
            }
            targetObject = null;

            if (sensors.currentQuestSceneObjects.Length > 0 &&
                sensors.viewModel.GlobalMapShown == false &&
                sensors.viewModel.quests.PhoneIsRinging == false && 
                sensors.viewModel.quests.ConversationShown == false)
            {
                QuestViewModel questViewModel = sensors.viewModel.quests;
                QuestVisualModel questView = null;
                // Quests without an entry in questsView fall through to inactive.
                if (questViewModel.questsView.TryGetValue(sensors.quest, out questView))
                {
                    var questIsActive = sensors.quest.State == QuestStateEnum.Active;
                    if (questView.dialogButton != null && questView.dialogButton.Visible)
                    {

                        if (questIsActive)
                        {
                            targetObject = null;
                        }
                        else
                        {
                            // When Button is null, the step still returns true, but with a null
                            // target.
                            Button button = questView.dialogButton.Button;
                            if (button != null)
                            {
                                targetObject = button.GetComponent<RectTransform>();
                            }
                        }

                        // An Active quest returns false with a null target; any other state with a
                        // visible button returns true.
                        return questIsActive == false;
                    }
                }
            }

            targetObject = null;
            return false;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            TutorialQuestText texts = quest.config.tutorialQuestTexts;
            var dialogText = !string.IsNullOrEmpty(texts.clickDialogButton) ? texts.clickDialogButton : "tutorial.step.tap_the_dialog_button";
            return dialogText.Translate();
        }

        public override bool IsSwipeArrowActive(TutorialStateSensors sensors)
        {
            return true;
        }
    }
}
