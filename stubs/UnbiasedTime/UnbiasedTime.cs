// Stand-in for the UnbiasedTime plug-in (a clock the player can't set back): here the device clock.
using System;

public static class UnbiasedTime
{
    public static DateTime UtcNow { get { return DateTime.UtcNow; } }
}
