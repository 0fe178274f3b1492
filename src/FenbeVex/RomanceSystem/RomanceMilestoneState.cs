/*
 * Milestone states; Normal is first and so the default value.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceMilestoneState
    {
        Normal,
        Gate,
        Crisis,
        Breakup
    }
}
