/*
 * Declares a factory creating a wave generator per romance character and pin set.
 */
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public interface IRomancePinWavesGeneratorFactory
    {
        IRomancePinWavesGenerator Create(string romanceCharacterId, IEnumerable<RomancePinConfig> pins);
    }
}
