/*
 * Saved interaction counters keyed by an int id. Clone copies the dictionary into a new one, so
 * counting in the clone does not change the source.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.RomanceSystem
{
    [Serializable]
    public class RomancePinTrackingData : ICloneable<RomancePinTrackingData>
    {
        public Dictionary<int, int> InteractionCounters = new Dictionary<int, int>();

        public RomancePinTrackingData Clone()
        {
            var clone = new RomancePinTrackingData();
            clone.InteractionCounters = new Dictionary<int, int>(InteractionCounters);
            return clone;
        }
    }
}
