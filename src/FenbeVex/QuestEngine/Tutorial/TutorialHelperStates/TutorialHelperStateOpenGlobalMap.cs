/*
 * Describes the open-the-global-map step, though isActive reports false on every path and leaves
 * the target null whatever the overlays and scene objects are. GetHelperText returns the
 * configured openMap text or a default key, translated.
 */
using FenbeVex.Game;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using UnityEngine;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStateOpenGlobalMap : TutorialHelperState
    {
        public TutorialHelperStateOpenGlobalMap() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            // The flag covers the conditions that also stop the door-walking step, plus
            // playerFindLocation; both branches below set the same null target.
            bool popUpIsActive = sensors.quest.config.playerFindLocation ||
                                 sensors.viewModel.GlobalMapShown ||
                                 sensors.currentQuestSceneObjects.Length != 0 ||
                                 sensors.viewModel.quests.PhoneIsRinging ||
                                 sensors.viewModel.quests.ConversationShown;

            if (popUpIsActive)
            {
                targetObject = null;
            }
            else
            {
                targetObject = null;
            }

            return false;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            TutorialQuestText texts = quest.config.tutorialQuestTexts;
            // The configured text or the fallback key is translated once, on return.
            var dialogText = !string.IsNullOrEmpty(texts.openMap) ? texts.openMap : "tutorial.step.open_global_map";
            return dialogText.Translate();
        }
    }
}
