/*
 * Declares generation of one pin wave from trait interactions, optionally for one trait.
 */
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public interface IRomancePinWavesGenerator
    {
        IList<RomancePinConfig> GenerateWave(IList<TraitInteraction> pinInteractions, string traitId = null);
    }
}
