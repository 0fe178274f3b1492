/*
 * Finishes at once with success. Neither the conversation nor the date parameter is read or
 * written here; both appear only in the info text shown for the node.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Game.Events;
    using FenbeVex.IoC;
    using Hollywood.Views.RomanceViews;
    using FenbeVex.DialogEngine.Scripts;
    using FenbeVex.IoC.Events;
    using NodeCanvas.Framework;

    public class GetRomanceMissDateConversationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<Conversation> conversation;

        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> date;

        protected override string info
        {
            get { return string.Format("Save miss {0} conversation as {1}", date, conversation); }
        }

        protected override void OnExecute()
        {
            EndAction(true);
        }
    }
}
