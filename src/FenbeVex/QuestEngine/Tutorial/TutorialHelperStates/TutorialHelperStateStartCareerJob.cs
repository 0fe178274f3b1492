/*
 * Tutorial step for a career start-job click quest that points at the button of the regular job
 * widget. It applies once the career jobs view is open and no global map, ringing phone or
 * conversation is shown. The target is only sought while the quest is Accepted, and the button
 * gets a TutorialUIItem carrying the quest's uiItemTag. Input is blocked, and the helper text,
 * taken from clickDialogButton, uses the right-hand sidebar.
 */
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    using Hollywood.Views.CareerViews;
    using FenbeVex.Configs;
    using FenbeVex.Game.QuestSystem.Utilities;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.Utilities;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialHelperStateStartCareerJob : TutorialHelperState
    {
        public TutorialHelperStateStartCareerJob()
        {
        }

        public override HashSet<GameObject> AllowedInputObjects(TutorialStateSensors sensors, bool addRaycastImagesInChildren = false)
        {
            // Always asks the base for raycast images in children, and returns an empty set
            // instead of null.
            HashSet<GameObject> set = base.AllowedInputObjects(sensors, true) ?? new HashSet<GameObject>();
            return set;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors) => 
            quest.config.tutorialQuestTexts.clickDialogButton;

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if (((sensors.quest.config.goalType == QuestGoalType.ClickUI) && sensors.quest.config.IsCareerStartJobTutorial()) && ((sensors.viewModel.CareerJobsViewIsOpen && !sensors.viewModel.GlobalMapShown) && (!sensors.viewModel.quests.PhoneIsRinging && !sensors.viewModel.quests.ConversationShown)))
            {
                if (sensors.quest.State == QuestStateEnum.Accepted)
                {
                    // Only the first CareerRegularJobWidget found in the scene is used.
                    CareerRegularJobWidget widget = UnityEngine.Object.FindObjectOfType<CareerRegularJobWidget>();
                    if (widget != null)
                    {
                        Button button = widget.button;
                        // The check keeps repeated calls from adding a second TutorialUIItem to
                        // the button.
                        if (button.gameObject.GetComponent<TutorialUIItem>() == null)
                        {
                            TutorialUIItem item = button.gameObject.AddComponent<TutorialUIItem>();
                            item.tag = sensors.quest.config.uiItemTag;
                        }
                        targetObject = button.transform as RectTransform;
                    }
                }
                // The target stays null when the quest is not Accepted or no widget exists, which
                // gives false.
                if (targetObject != null)
                {
                    return true;
                }
            }
            targetObject = null;
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;

        public override bool ShouldUseRightHelperTextSidebar(TutorialStateSensors sensors) => 
            true;
    }
}
