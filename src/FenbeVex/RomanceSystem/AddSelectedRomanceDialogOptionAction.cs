/*
 * Node task that appends the option set on the node to a dialog option list held on the
 * blackboard, then succeeds.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class AddSelectedRomanceDialogOptionAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<List<RomanceDialogOption>> dialogOptions;
        /// <summary>
        /// Set on the node itself, unlike the list, which must come from the blackboard.
        /// </summary>
        public RomanceDialogOption dialogOption;

        protected override string info
        {
            get { return "Add "+dialogOption+" to "+dialogOptions; }
        }

        protected override void OnExecute()
        {
            // The blackboard list must already exist, and the same option can be appended more
            // than once.
            dialogOptions.value.Add(dialogOption);
            EndAction(true);
        }
    }
}
