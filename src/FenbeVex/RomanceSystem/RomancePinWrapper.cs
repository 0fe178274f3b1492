/*
 * Pairs a romance pin's static config with its mutable progress data.
 */
namespace FenbeVex.RomanceSystem
{
    public class RomancePinWrapper
    {
        public RomancePinConfig Config;
        public RomancePinData Data;
    }
}
