/*
 * Serializable location state holding the lock state, the visibility and two message strings.
 * Clone copies all four fields into a new instance, so later assignments to the clone's fields
 * don't reach the original.
 */
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.LocationSystem
{
	[System.Serializable]
	public class LocationStateWithMsg : ICloneable<LocationStateWithMsg>
	{
		public LocationState state;
		public LocationVisibilityState visibilityState;

		public string message;
		public string messageInRelationshipView;
		
		public LocationStateWithMsg Clone()
		{
			LocationStateWithMsg result = new LocationStateWithMsg();
			result.state = state;
			result.visibilityState = visibilityState;
			result.message = message;
			result.messageInRelationshipView = messageInRelationshipView;
			return result;
		}
	}
}
