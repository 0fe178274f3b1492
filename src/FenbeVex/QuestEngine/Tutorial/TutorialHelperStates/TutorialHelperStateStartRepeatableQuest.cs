/*
 * Points the player at the quest's dialog button so they start a repeatable quest that has not
 * become Active yet. isActive requires the repeatable type, loaded scene objects, and no global
 * map, conversation or ringing phone. It also requires that neither the activation popup nor the
 * character-selection popup is open, so it gives way to the states that handle those popups. The
 * helper text comes straight from the quest config's clickDialogButton key.
 */
using UnityEngine;
using Hollywood.Views.QuestsViews;
using Hollywood.Views.QuestsViews.Repeatable;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Game.ApplicationModels;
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
    /// State for telling the player they should start the repeatable quest
    /// </summary>
    public class TutorialHelperStateStartRepeatableQuest : TutorialHelperState, Injectable
	{
        public TutorialHelperStateStartRepeatableQuest()
        {

        }

        /// <summary><see cref="TutorialHelperState.isActive"/></summary>
        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            if (sensors.quest.config.type == QuestTypeEnum.Repeatable &&
                sensors.currentQuestSceneObjects.Length > 0 &&
                !sensors.viewModel.GlobalMapShown &&
                !sensors.viewModel.quests.ConversationShown &&
                !sensors.viewModel.quests.PhoneIsRinging &&
                sensors.popUpManager.Get<QuestActivatePopup>() == null &&
                sensors.popUpManager.Get<QuestCharacterSelectionPopup>() == null)
            {
                var quests = sensors.viewModel.quests;
                // A quest missing from questsView, or one without a dialog button, leaves the step
                // inactive.
                if (quests.questsView.TryGetValue(sensors.quest, out var visualModel))
                {
                    var isQuestActive = sensors.quest.State == QuestStateEnum.Active;
                    if (visualModel.dialogButton != null)
                    {
                        // Once the quest is Active, the step reports inactive with a null target.
                        // Before that, the target is the first RectTransform found on the dialog
                        // button or its children, and Unity checks the button itself first.
                        targetObject = isQuestActive ? null  : visualModel.dialogButton.GetComponentInChildren<RectTransform>();
                        return   !isQuestActive;
                    }
                }
            }


            targetObject = null;
            return false;
        }

        /// <summary><see cref="TutorialHelperState.IsSwipeArrowActive"/></summary>
        public override bool IsSwipeArrowActive(TutorialStateSensors sensors) { return true; }

        /// <summary><see cref="TutorialHelperState.GetHelperText"/></summary>
        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            return quest.config.tutorialQuestTexts.clickDialogButton.Translate();
        }

    }
}
