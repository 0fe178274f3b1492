/*
 * Tutorial helper state for pressing a dialog button whose CanSwipeCamera always answers false, so
 * camera swiping is reported as not allowed.
 */
using FenbeVex.QuestEngine.Tutorial.TutorialHelperStates;

namespace FenbeVex.StateMachines
{
    public class TutorialHelperStatePressDialogButtonAction : TutorialHelperStatePressDialogButton
    {
        public override bool CanSwipeCamera()
        {
            return false;
        }
    }
}
