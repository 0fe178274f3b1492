/*
 * Hides the romance popup stored on the blackboard, if there is one, then hides every popup the
 * popup manager controls, and finishes.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Enums;
    using FenbeVex.IoC;
    using FenbeVex.UI;
    using UI = UnityEngine.UI;
    using Hollywood.Views.RomanceViews;
    using NodeCanvas.Framework;

    public class HideRomanceMenuAction : RomanceAction
    {
        [Inject]
        private PopUpManager popUpManager;

        [BlackboardOnly]
        public BBParameter<IRomancePopup> romancePopup;

        protected override string info
        {
            get { return string.Format("Hide " + romancePopup); }
        }

        protected override void OnExecute()
        {
            // A null popup variable is allowed, and HideAll still runs in that case.
            if (romancePopup.value != null)
            {
                romancePopup.value.Hide();
            }
            popUpManager.HideAll();

            EndAction(true);
        }
    }
}
