/*
 * Tutorial step for an appointment click quest that points at the relationship button when nothing
 * else is open: no romance activities or relationship view, global map, ringing phone,
 * conversation or popup. When the quest has a location, the player must also be there.
 */
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    using FenbeVex.Configs;
    using FenbeVex.Core.Patterns.Tuples;
    using FenbeVex.Game;
    using FenbeVex.Game.QuestSystem.Utilities;
    using FenbeVex.IoC;
    using FenbeVex.LocationSystem;
    using FenbeVex.Localization;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using UnityEngine;

    public class TutorialHelperStateOpenRelationshipPopup : TutorialHelperState
    {
        [Inject]
        private PopUpManager popupManager;

        public TutorialHelperStateOpenRelationshipPopup()
        {
        }

        private RectTransform GetRelationshipMenuButton()
        {
            // The button is looked up by GameObject name on each call, and the result is null when
            // no object named RelationshipButton exists.
            GameObject relationshipMenuObj = GameObject.Find("RelationshipButton");
            if (relationshipMenuObj != null)
            {
                return relationshipMenuObj.As<RectTransform>();
            }
            return null;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors) =>
            "tutorial.step.tap_the_relationship_button".Translate();

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            if (((sensors.quest.config.goalType == QuestGoalType.ClickUI) && sensors.quest.config.IsAppointmentTutorial()) && (((!sensors.viewModel.RomanceActivitiesViewIsOpen && !sensors.viewModel.RelationshipViewIsOpen) && (!sensors.viewModel.GlobalMapShown && !sensors.viewModel.quests.PhoneIsRinging)) && (!sensors.viewModel.quests.ConversationShown && !this.popupManager.PopupActive)))
            {
                // v1 is the first element of the pair that GetLocations returns; only that element
                // is used here.
                LocationConfig questLocation = this.GetLocations(sensors).v1;
                LocationConfig currentLocation = sensors.locationConfig.GetLocationConfig(sensors.locationsModel.CurrentLocationId);
                // A null quest location lets any location qualify; otherwise the current location
                // config must equal the quest's location.
                if ((questLocation == null) || (currentLocation == questLocation))
                {
                    // The result is true even when the lookup gives null, so the target can be
                    // null here.
                    targetObject = this.GetRelationshipMenuButton();
                    return true;
                }
            }
            targetObject = null;
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;
    }
}
