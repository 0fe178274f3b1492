/*
 * Stores trait data in a string-keyed dictionary, plus a wrapper pairing a trait's config, data
 * and reveal flag. Clone copies the dictionary but not its entries, so the copy shares the same
 * RomanceTraitData objects with the original.
 */
using FenbeVex.Core.Patterns.Clone;
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTraitsData : ICloneable<RomanceTraitsData>
    {
        public Dictionary<string, RomanceTraitData> traits = new Dictionary<string, RomanceTraitData>();

        public RomanceTraitsData()
        {

        }

        public RomanceTraitsData Clone()
        {
            var clone = new RomanceTraitsData();
            clone.traits = new Dictionary<string, RomanceTraitData>(traits);
            return clone;
        }
    }

    public class RomanceTraitData
    {
        public string traitId;
        public int Score;
    }

    public class RomanceTraitWrapper
    {
        public RomanceTraitConfig Config;
        public RomanceTraitData Data;
        public bool Revealed;
    }
}
