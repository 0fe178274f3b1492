/*
 * Moods valued 0 to 5; Ecstactic is 0 and so the default.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceMood
    {
        Ecstactic = 0,
        Happy = 1,
        Meh = 2,
        Unhappy = 3,
        Angry = 4,
        Furious = 5,
    }
}
