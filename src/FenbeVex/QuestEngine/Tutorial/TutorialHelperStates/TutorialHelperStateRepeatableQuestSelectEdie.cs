/*
 * Steers the character-selection popup of a repeatable quest so that only the character named Edie
 * can be picked. isActive checks the quest type, loaded scene objects and the absence of the map,
 * a conversation and a ringing phone. It then finds the popup and, if the popup has choices,
 * changes it. The next-button panel is hidden, every choice button is disabled, and Edie's button
 * alone is re-enabled and returned as the target. GetTargetObject performs the same lookup without
 * touching the popup.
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
    /// State for telling the player they should select Edie in the character selection
    /// </summary>
    public class TutorialHelperStateRepeatableQuestSelectEdie : TutorialHelperState
    {

        public TutorialHelperStateRepeatableQuestSelectEdie()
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
                var choiceItemsPopup = sensors.popUpManager.Get<QuestCharacterSelectionPopup>();
                // An empty choice list keeps the step inactive before any lookup or UI change.
                if (choiceItemsPopup != null && choiceItemsPopup.characterToButton.Count > 0)
                {
                    // The match is on the exact character name "Edie"; if no entry has that name,
                    // Value is null and the step stays inactive, leaving the choices as they are.
                    var edieChoice = choiceItemsPopup.characterToButton.Find(x => x.Key.characterName == "Edie").Value;
                    if (edieChoice != null)
                    {
                        choiceItemsPopup.popupNextButtonWidgetPanel.gameObject.SetActive(false);
                        // Runs before Edie's button is re-enabled below; in the other order this
                        // loop would switch Edie's button off again.
                        foreach (var buttons in choiceItemsPopup.characterToButton.Values) //let's make all buttons inetractable = false first
                        {
                            buttons.transform.GetComponentInChildren<Button>().interactable = false;
                        }
                        // The button is taken from Edie's entry itself, and its RectTransform
                        // becomes the highlighted target.
                        var buttonGO = edieChoice.GetComponent<Button>();
                        buttonGO.interactable = true;
                        targetObject = buttonGO.As<RectTransform>();
                        return true;
                    }
                }
            }

            targetObject = null;
            return false;
        }

        /// <summary><see cref="TutorialHelperState.IsSwipeArrowActive"/></summary>
        public override bool IsSwipeArrowActive(TutorialStateSensors sensors) { return true; }

        public override RectTransform GetTargetObject(TutorialStateSensors sensors)
        {
            var choiceItemsPopup = sensors.popUpManager.Get<QuestCharacterSelectionPopup>();
            if (choiceItemsPopup != null)
            {
                // Unlike isActive, this lookup does not require the choice list to be non-empty
                // and leaves every button's state as it is.
                var edieChoice = choiceItemsPopup.characterToButton.Find(x => x.Key.characterName == "Edie").Value;
                if (edieChoice == null)
                    return null;
                var buttonGO = edieChoice.GetComponent<Button>();
                return buttonGO.As<RectTransform>();
                
            }
            return null;
        }

        /// <summary><see cref="TutorialHelperState.GetHelperText"/></summary>
        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            return "tutorial.step.select_edie".Translate();
        }

    }
}
