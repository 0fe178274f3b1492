/*
 * Defines the location, visibility, scene-switch and pin state enums, each with explicit numeric
 * values.
 */
using FenbeVex.Core;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.LocationSystem
{
    public enum LocationState
    {
        Unlocked = 0,
        Locked = 1,
        Disabled = 2,
        ToBuy = 3
    }

    public enum LocationVisibilityState
    {
        Show = 0,
        Hide = 1,
    }

    public enum SceneSwitchType
    {
        PlayerInduced = 0,
        TransitionInduced = 1
    }

    /// <summary>
    /// PinState numbers differ from LocationState: Locked is 2 here and 1 there, and ToBuy is 4
    /// here and 3 there. Map between the two enums by name, not by casting the number.
    /// </summary>
    public enum PinState
    {
        Unlocked = 0,
        ReadyToBeUnlocked = 1,
        Locked = 2,
        LockedSelected = 3,
        ToBuy = 4
    }
}
