/*
 * Trait visibility setting; Undefined is first and so the default.
 */
namespace FenbeVex.RomanceSystem
{
    public enum ForceWaveRuleTraitVisibility
    {
        Undefined,

        Hidden,

        Revealed
    }
}
