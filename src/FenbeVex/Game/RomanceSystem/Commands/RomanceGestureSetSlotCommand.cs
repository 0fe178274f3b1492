/*
 * Writes one gesture slot's state data into the romance gesture model. The constructor captures
 * the slot index, the model and the data, and Execute assigns that data to the indexed slot and
 * reports success.
 */
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Game.RomanceSystem.Commands
{
    public class RomanceGestureSetSlotCommand : Command
    {
        private readonly int _gestureSlotIndex;
        private readonly RomanceGestureModel _romanceGestureModel;
        private readonly IRomanceGestureSlotStateData _data;

        public RomanceGestureSetSlotCommand(int gestureSlotIndex, RomanceGestureModel romanceGestureModel,
            IRomanceGestureSlotStateData data)
        {
            _gestureSlotIndex = gestureSlotIndex;
            _data = data;
            _romanceGestureModel = romanceGestureModel;
        }

        /// <summary>
        /// Returns true unconditionally; what a flush does is decided by the Command base class and
        /// whatever executes it.
        /// </summary>
        public override bool ShouldFlush => true;

        public override CommandResult Execute()
        {
            // The index is used exactly as given, with no bounds check in this command.
            _romanceGestureModel.SlotStates[_gestureSlotIndex].Data = _data;
            return new CommandResult(true, true);
        }
    }
}
