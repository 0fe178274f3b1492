/*
 * Points at the dialog area of the open conversation for non-repeatable quests whose config asks
 * for the conversation finger. It requires that no phone is ringing and no map is shown, and it
 * uses the dialog-button text, configured or default, as the hint.
 */
using FenbeVex.Game;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using UnityEngine;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStatePressConversation : TutorialHelperState
    {
        public TutorialHelperStatePressConversation() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            if (sensors.quest.config.type == QuestTypeEnum.Repeatable)
            {
                targetObject = null;
                return false;
            }

            // The last check uses Unity's object truth test, so a missing or destroyed dialog
            // RectTransform keeps the step inactive; the null check before it keeps the property
            // access from failing.
            if (sensors.viewModel.quests.PhoneIsRinging == false &&
                sensors.viewModel.GlobalMapShown == false &&
                sensors.viewModel.quests.ConversationShown &&
                sensors.quest.config.showConversationTutorialFinger &&
                sensors.viewModel.ActiveConversationView != null &&
                sensors.viewModel.ActiveConversationView.DialogViewRectTransform)
            {
                targetObject = sensors.viewModel.ActiveConversationView.DialogViewRectTransform;
                return true;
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
