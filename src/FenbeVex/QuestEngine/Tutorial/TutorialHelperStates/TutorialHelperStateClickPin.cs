/*
 * Decides whether the tutorial should point the player at the quest's pin button, and supplies the
 * text for that step. isActive fires only for a Pins-goal quest whose scene objects are loaded,
 * with no global map, ringing phone, conversation, discovery reward view or character-selection
 * popup in the way. It then needs the quest to be Active and to have a dialog button in the quests
 * view; that button's RectTransform becomes the target. GetHelperText uses nothing that isActive
 * computes.
 */
using System;
using UnityEngine;
using Hollywood.Views.QuestsViews;
using Hollywood.Views.QuestsViews.Repeatable;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine;


using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    /// <summary>
    /// State for telling the player they should tap the quest pin
    /// </summary>
    public class TutorialHelperStateClickPin : TutorialHelperState
    {

        public TutorialHelperStateClickPin()
        {

        }

        /// <summary><see cref="TutorialHelperState.isActive"/></summary>
        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            // Looked up first so the condition below can require that no character-selection popup
            // is open; a non-null result blocks this step.
            var npcPopup = sensors.popUpManager.Get<QuestCharacterSelectionPopup>();
            // Ensure scene is loaded.
            if (sensors.currentQuestSceneObjects.Length > 0 &&
                !sensors.viewModel.GlobalMapShown &&
                !sensors.viewModel.quests.PhoneIsRinging &&
                !sensors.viewModel.quests.ConversationShown &&
                !sensors.popUpManager.IsShown<RewardDropDiscoveryItemView>() &&
                npcPopup == null &&
                 sensors.quest.config.goalType == QuestGoalType.Pins)
            {
                var quests = sensors.viewModel.quests;
                // A quest with no entry in questsView has no pin on screen, so the step stays
                // inactive.
                if (quests.questsView.TryGetValue(sensors.quest, out var visualModel))
                {
                    var isQuestActive = sensors.quest.State == QuestStateEnum.Active;
                    if (isQuestActive)
                    {
                        var dialogButton = visualModel.dialogButton;
                        if (dialogButton != null)
                        {
                            // An exception from the lookup is logged by its message only and then
                            // falls through to the inactive result, so targetObject is still
                            // assigned null.
                            try
                            {
                                targetObject = dialogButton.GetComponent<RectTransform>();
                                return true;
                            }catch(Exception e)
                            {
                                sensors.logger.Log(e.Message);
                            }
                        }
                    }
                }
            }

            targetObject = null;
            return false;
        }

        /// <summary><see cref="TutorialHelperState.GetHelperText"/></summary>
        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            var quest_text = quest.config.tutorialQuestTexts;
            var clickPinsButton = quest_text.clickPinsButton;
            // Quest-supplied text and the default key are translated once.
            return (!string.IsNullOrEmpty(clickPinsButton) ? clickPinsButton : "tutorial.step.tap_the_pin").Translate();
        }
    }
}
