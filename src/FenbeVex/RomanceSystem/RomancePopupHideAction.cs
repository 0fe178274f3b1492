/*
 * Ends with success as soon as it runs, with no other effect.
 */
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class RomancePopupHideAction : RomanceAction
    {
        protected override void OnExecute()
        {
            EndAction(true);
        }
    }
}
