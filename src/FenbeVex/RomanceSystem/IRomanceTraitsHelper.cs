/*
 * Declares a helper that turns a pin's string-to-string trait map and a character's trait configs
 * into one TraitInfluence of trait, interaction and points.
 */
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceTraitsHelper
    {
        TraitInfluence GetTraitInfluence
        (
            Dictionary<string, string> pinTraits,
            IList<RomanceTraitConfig> characterTraits
        );
    }

    public struct TraitInfluence
    {
        public string TraitId;
        public TraitInteraction Interaction;
        public int Points;
    }
}
