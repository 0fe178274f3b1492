// Stand-in for the UnbiasedTime plug-in (a clock the player can't set back): here the device clock, which moves
// with the frame loop's time (EngineHost.DeviceClock).
using System;

public static class UnbiasedTime
{
    public static DateTime UtcNow { get { return UnityEngine.EngineHost.DeviceClock; } }
}
