/*
 * Location state entry keyed by location id instead of by config. Clone copies the id and shares
 * the same state object.
 */
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.LocationSystem
{
    public class LocationStateChangeRaw : ICloneable<LocationStateChangeRaw>
    {
        public string locationId;
        public LocationStateWithMsg state;

        public LocationStateChangeRaw Clone()
        {
            LocationStateChangeRaw result = new LocationStateChangeRaw();
            result.locationId = this.locationId;
            result.state = this.state;
            return result;
        }
    }
}
