/*
 * Tutorial step class for an appointment click quest, checked while the relationship view is open
 * and the romance activities view is not. It shows no helper text, blocks input and asks the base
 * for allowed input objects including raycast images in children.
 */
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    using FenbeVex.Configs;
    using FenbeVex.Game;
    using FenbeVex.Game.QuestSystem.Utilities;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.Utilities;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TutorialHelperStateOpenRomanceCalendar : TutorialHelperState
    {
        public TutorialHelperStateOpenRomanceCalendar()
        {
        }

        private RectTransform GetRomanceTabButton()
        {
            GameObject romanceTabObj = GameObject.Find("RomanceViewToggle");
            if (romanceTabObj != null)
            {
                return romanceTabObj.As<RectTransform>();
            }
            return null;
        }

        /// <summary>
        /// The caller's flag is ignored; the base is always asked to include raycast images in
        /// children.
        /// </summary>
        public override HashSet<GameObject> AllowedInputObjects(TutorialStateSensors sensors, bool addRaycastImagesInChildren = false) => 
            base.AllowedInputObjects(sensors, true);

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors) => 
            null;

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            // All of these must hold: goal ClickUI, appointment tutorial, relationship view open,
            // romance activities view closed, and no global map, ringing phone or conversation.
            if ((((sensors.quest.config.goalType == QuestGoalType.ClickUI) && sensors.quest.config.IsAppointmentTutorial()) && (!sensors.viewModel.RomanceActivitiesViewIsOpen && sensors.viewModel.RelationshipViewIsOpen)) && ((!sensors.viewModel.GlobalMapShown && !sensors.viewModel.quests.PhoneIsRinging) && !sensors.viewModel.quests.ConversationShown))
            {
                throw new Exception("class not needed");
            }
            // Any state outside the one checked above gives no target and false.
            targetObject = null;
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;
    }
}
