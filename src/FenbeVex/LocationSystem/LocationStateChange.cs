/*
 * Serializable pairing of a location config with a state entry.
 */
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.LocationSystem
{
	[System.Serializable]
	public class LocationStateChange
	{
		public LocationConfig config;
		public LocationStateWithMsg state;
	}
}
