/*
 * Major milestones valued 0 to 5 in order; None is the default.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceMajorMilestone
    {
        None = 0,
        Friend = 1,
        CasualDating = 2,
        Couple = 3,
        Engaged = 4,
        Married = 5,
    }
}
