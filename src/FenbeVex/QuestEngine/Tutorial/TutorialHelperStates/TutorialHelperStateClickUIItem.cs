/*
 * Points the tutorial at a tagged UI element for quests whose goal is a UI click. isActive rules
 * out appointment, relationship and career-start-job tutorials and steps aside while the map, a
 * ringing phone or a conversation is shown. It then searches the scene for a TutorialUIItem whose
 * tag matches the quest's uiItemTag and uses it as the target. The animation prefab depends on
 * whether that target is a door view, and both prefabs come from SetAnimationPrefabs.
 */
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Game;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.LocationSystem;
using FenbeVex.MapSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStateClickUIItem : TutorialHelperState
    {
        /// <summary>
        /// Prefab returned for targets carrying IDoorView; both fields stay null until
        /// SetAnimationPrefabs runs, and GetAnimationPrefab then returns null.
        /// </summary>
        private GameObject animationSquared;
        private GameObject animationStarBurst;

        public TutorialHelperStateClickUIItem() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if (sensors.quest.config.goalType != QuestGoalType.ClickUI ||
                sensors.quest.config.IsAppointmentTutorial() ||
                sensors.quest.config.IsRelationshipQuestTutorial() ||
                sensors.quest.config.IsCareerStartJobTutorial() ||
                sensors.viewModel.GlobalMapShown ||
                sensors.viewModel.quests.PhoneIsRinging ||
                sensors.viewModel.quests.ConversationShown)
                return false;

            targetObject = GetTargetObject(sensors);
            return targetObject != null;
        }

        public override RectTransform GetTargetObject(TutorialStateSensors sensors)
        {
            // Scans every loaded TutorialUIItem on each call, so the target follows the current
            // scene; the first one whose tag equals the configured uiItemTag wins, and no match
            // yields null.
            var tutorialUIItems = Object.FindObjectsOfType<TutorialUIItem>();
            var uiItem = tutorialUIItems.Find(x => x.tag == sensors.quest.config.uiItemTag);

            if (uiItem != null)
            {
                return uiItem.As<RectTransform>();
            }

            return null;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            TutorialQuestText texts = quest.config.tutorialQuestTexts;
            // The configured text or the fallback key is translated once, on return.
            var dialogText = !string.IsNullOrEmpty(texts.clickDialogButton) ? texts.clickDialogButton : "tutorial.step.tap_the_dialog_button";
            return dialogText.Translate();
        }

        public virtual void SetAnimationPrefabs(GameObject animationSquared, GameObject animationStarBurst)
        {
            this.animationSquared = animationSquared;
            this.animationStarBurst = animationStarBurst;
        }

        public override GameObject GetAnimationPrefab(TutorialStateSensors sensor)
        {
            RectTransform targetObject = GetTargetObject(sensor);

            // The target is looked up again rather than cached, so a door target gets the squared
            // animation and anything else, including no target at all, gets the star burst.
            bool isDoorView = targetObject != null && targetObject.GetComponent<IDoorView>() != null;
            if (isDoorView)
                return animationSquared;

            return animationStarBurst;
        }

        public override bool IsSwipeArrowActive(TutorialStateSensors sensors)
        {
            return true;
        }
    }

}
