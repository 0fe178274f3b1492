/*
 * On Awake, sends a GameObjectEvent with the component's runtime type and transform, but only if
 * an event manager can be resolved.
 */
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using UnityEngine;

namespace FenbeVex.UI
{
	public class NotificatorGameObject : MonoBehaviour, Injectable
	{
		/// <summary>
		/// Subclasses that override this must call base.Awake, or their event is not sent.
		/// </summary>
		protected virtual void Awake()
		{
			IEventManager eventManager;
			// The resolved manager is not used directly. If it cannot be resolved, no event is
			// sent.
			if( this.TryToResolve(out eventManager) )
			{
				var goEvent = new GameObjectEvent();
				// GetType returns the subclass, so listeners can tell QuestsObjectsView and
				// TaskPinsView apart.
				goEvent.type = GetType();
				goEvent.transform = transform;
				goEvent.Dispatch();
			}
		}
	}
}
