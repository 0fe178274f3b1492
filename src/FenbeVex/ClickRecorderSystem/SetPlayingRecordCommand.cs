/*
 * Restores the click recorder's current-item start time in the injected global model to the value
 * held by a snapshot model given at construction.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using Hollywood.Models;

namespace FenbeVex.ClickRecorderSystem
{
    public class SetPlayingRecordCommand : Command
    {
        [Inject] GlobalModel globalModel;
        private GlobalModel startState;

        /// <summary>
        /// Inject is called before Execute can run; Execute reads globalModel, which carries the
        /// Inject attribute, and only reads startState.
        /// </summary>
        public SetPlayingRecordCommand(GlobalModel startState)
        {
            this.Inject();
            this.startState = startState;
        }

        public override CommandResult Execute()
        {
            // reset the start time to what it was when the play started
            globalModel.clickRecorderModel.currentPlayingItemStartTime = startState.clickRecorderModel.currentPlayingItemStartTime;

            return new CommandResult(true, true);
        }
    }
}
