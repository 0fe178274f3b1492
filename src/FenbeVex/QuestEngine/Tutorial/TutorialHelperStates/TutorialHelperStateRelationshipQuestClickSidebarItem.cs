/*
 * Guides the player through a relationship quest by pointing at whichever phone-related sidebar
 * control is visible. isActive requires a relationship-quest tutorial with no global map,
 * conversation or ringing phone. The player must also stand in the quest's core location, or the
 * quest must have none. The target then comes from GetTargetObject, which scans the scene for the
 * quest details call button, the affiliated character's button and the sidebar phone item. Input
 * is blocked only while no popup is open, and the step adds a swipe arrow and a finger tap but no
 * helper text.
 */
using FenbeVex.Game.QuestSystem.Utilities;
using UnityEngine;
using UnityEngine.UI;

using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.IoC;

using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using Hollywood.Views.QuestsViews.Sidebar;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.QuestEngine.UI;
using FenbeVex.UI;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    /// <summary>
    /// State for tapping the relationship quest's call button, character button or sidebar phone item.
    /// </summary>
    public class TutorialHelperStateRelationshipQuestClickSidebarItem : TutorialHelperState
    {
        [Inject] private PopUpManager popupManager;

        public TutorialHelperStateRelationshipQuestClickSidebarItem()
        {
        }

        /// <summary><see cref="TutorialHelperState.isActive"/></summary>
        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            if (sensors.quest.config.IsRelationshipQuestTutorial())
            {
                if (!sensors.viewModel.GlobalMapShown && !sensors.viewModel.quests.ConversationShown && !sensors.viewModel.quests.PhoneIsRinging)
                {   
                    // v1 is the core location from the base GetLocations: for a ClickUI quest it
                    // is the configured UI item location, otherwise the location of the first
                    // quest scene object.
                    var locations = GetLocations(sensors).v1;
                    var curLocations = sensors.locationConfig.GetLocationConfig(sensors.locationsModel.CurrentLocationId);
                    // A null core location means the quest is not tied to a place, so this check
                    // passes anywhere.
                    if(locations == null || curLocations == locations) { 
                        targetObject = GetTargetObject(sensors);
                        if (targetObject != null) return true;
                    }
                }
            }

            targetObject = null;
            return false;
        }

        /// <summary><see cref="TutorialHelperState.IsSwipeArrowActive"/></summary>
        public override bool IsSwipeArrowActive(TutorialStateSensors sensors) { return true; }

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) { return true; }

        /// <summary>
        /// Blocking is lifted whenever any popup is active, so the popup itself stays usable.
        /// </summary>
        public override bool ShouldBlockInput(TutorialStateSensors sensors) { return !popupManager.PopupActive; }
        
        public override RectTransform GetTargetObject(TutorialStateSensors sensors)
        {
            // All three lookups run every time, but the result follows a fixed priority: the call
            // button first, then the character button, then the phone item, which may itself be
            // null.
            var callButton = GetCallButton();
            var phoneItem = GetPhoneItem();
            var characterSelector = GetCharacterButton(sensors);
            if (callButton != null) return callButton;
            if (characterSelector != null) return characterSelector;
            return phoneItem;
        }
        
        /// <returns>
        /// The sidebar phone item RectTransform (or null if it cannot be found).
        /// </returns>
        private RectTransform GetPhoneItem()
        {
            var sidebarItem = GameObject.FindObjectOfType<QuestSidebarViewPhoneItem>();

            if (sidebarItem != null && sidebarItem.isActiveAndEnabled)
            {
                // The first Button found on the item or its children is the tappable area the
                // tutorial highlights.
                return sidebarItem.GetComponentInChildren<Button>().As<RectTransform>();
            }

            return null;
        }

        public RectTransform GetCharacterSelector()
        {
            var sidebarItem = GameObject.FindObjectOfType<QuestSidebarGrindQuestItem>();

            if (sidebarItem != null && sidebarItem.isActiveAndEnabled)
            {
                return sidebarItem.transform as RectTransform;
            }

            return null;
        }
        public RectTransform GetCharacterButton(TutorialStateSensors sensor)
        {
            var sidebarItem = GameObject.FindObjectOfType<QuestSidebarGrindQuestItem>();
            if (sidebarItem != null && sidebarItem.isActiveAndEnabled)
            {
                foreach (var button in sidebarItem.selector.characterViews)
                {
                    // Returns the first character view whose Data equals the quest's affiliated
                    // character; if none matches, the method falls through to null.
                    if (button.Data == sensor.quest.config.affiliatedCharacter) return button.As<RectTransform>();
                }
            }
            return null;
        }
        private RectTransform GetCallButton()
        {
            var callButton = GameObject.FindObjectOfType<QuestSidebarGrindQuestDetailsView>();

            if (callButton != null && callButton.isActiveAndEnabled)
            {
                return callButton.acceptQuestButton.As<RectTransform>();
            }

            return null;
        }

        /// <summary><see cref="TutorialHelperState.GetHelperText"/></summary>
        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            return null;
        }
    }
}
