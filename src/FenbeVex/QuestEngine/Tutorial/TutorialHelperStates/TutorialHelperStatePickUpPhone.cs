/*
 * Shows the pick-up-the-phone hint whenever the phone is ringing, with no target object, and
 * otherwise stays inactive; the hint is always the same translated key.
 */
using FenbeVex.Game;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using UnityEngine;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStatePickUpPhone : TutorialHelperState
    {
        public TutorialHelperStatePickUpPhone() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if (sensors.viewModel.quests.PhoneIsRinging != false)
                return true;

            return false;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            return "tutorial.step.pick_the_phone".Translate();
        }
    }
}
