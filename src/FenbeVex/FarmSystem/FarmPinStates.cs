/*
 * Holds saved per-pin state keyed by pin id; a start time of 0 marks a pin as not started.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.FarmSystem
{
    public class FarmPinStates : ICloneable<FarmPinStates>
    {
        public Dictionary<string, FarmPinStateData> states = new Dictionary<string, FarmPinStateData>();

        public FarmPinStates Clone()
        {
            var newStates = new FarmPinStates();
            // The copy gets its own dictionary, but its FarmPinStateData values are the same
            // objects, since that type is a class.
            newStates.states = new Dictionary<string, FarmPinStateData>(this.states);

            return newStates;
        }
    }
    
    public class FarmPinStateData
    {
        public int startTime;
    }
}
