/*
 * Declares slot state data that exposes one value of the nested RomanceGestureSlotState type.
 */
namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    public interface IRomanceGestureSlotStateData
    {
        RomanceGestureSlotData.RomanceGestureSlotState State { get; }
    }
}
