/*
 * Guides status tutorials toward the dress-up screen once LocationUnlockRequirementsPopup was the
 * last popup hidden. It also requires that the player stands in the configured tutorial location
 * with no map, phone or conversation showing. Before the dress-up view opens, the dress-up button
 * is the target. Once the view is open, the step goes inactive and a delayed coroutine scrolls the
 * view to its first status-giving item.
 */
using System.Collections;
using FenbeVex.Game;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using Hollywood.Views.LocationSystem;
using Hollywood.Views.DressUpViews;
using FenbeVex.Utilities;
using FenbeVex.LocationSystem;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStateStatusTutorial : TutorialHelperState
    {
        public TutorialHelperStateStatusTutorial() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            bool showExclamationMarkDressup = false;
            if (sensors.quest.config.IsStatusTutorial() &&
                sensors.viewModel.GlobalMapShown == false &&
                sensors.viewModel.quests.PhoneIsRinging == false &&
                sensors.viewModel.quests.ConversationShown == false &&
                sensors.questsManagerTutorial.lastHidePopupName == typeof(LocationUnlockRequirementsPopup) &&
                sensors.quest.config.tutorialLocation != null &&
                sensors.locationsModel.CurrentLocationId == sensors.quest.config.tutorialLocation.id)
            {
                // Each isActive call that finds a DressUpView starts another coroutine, and this
                // path returns false with a null target.
                if (Object.FindObjectOfType<DressUpView>() != null)
                {
                    CoroutineExecutor.StartCoroutine(SetDressUpViewWithDelay());
                }
                else
                {
                    // The step is active only when GetDressUpButton finds a button.
                    targetObject = GetTargetObject(sensors);
                    if (targetObject != null)
                    {
                        showExclamationMarkDressup = true;
                    }
                }
            }

            return showExclamationMarkDressup;
        }

        public override RectTransform GetTargetObject(TutorialStateSensors sensors)
        {
            return GetDressUpButton();
        }

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors)
        {
            return true;
        }

        private IEnumerator SetDressUpViewWithDelay()
        {
            // The view is looked up again after the 0.4 second wait because it may have closed in
            // the meantime.
            yield return new WaitForSeconds(0.4f);

            DressUpView dressUpView = Object.FindObjectOfType<DressUpView>();
            if (dressUpView != null)
            {
                dressUpView.SetScrollRectPositionToFirstItemThatGivesStatus();
            }
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            TutorialQuestText texts = quest.config.tutorialQuestTexts;
            var dialogText = !string.IsNullOrEmpty(texts.clickDialogButton) ? texts.clickDialogButton : "tutorial.step.tap_the_dialog_button";
            return dialogText.Translate();
        }
    }
}
