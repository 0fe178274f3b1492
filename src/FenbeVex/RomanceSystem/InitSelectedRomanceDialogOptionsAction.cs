/*
 * Resets the selected dialog options by saving a new empty list to the blackboard and finishing,
 * so any options added before this node runs are dropped.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.DialogEngine.Scripts;
    using NodeCanvas.Framework;
    using System.Collections.Generic;

    public class InitSelectedRomanceDialogOptionsAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<List<RomanceDialogOption>> saveDialogOptionsAs;

        protected override string info
        {
            get { return string.Format("Init {0}", saveDialogOptionsAs); }
        }

        protected override void OnExecute()
        {
            saveDialogOptionsAs.value = new List<RomanceDialogOption>();

            EndAction(true);
        }
    }
}
