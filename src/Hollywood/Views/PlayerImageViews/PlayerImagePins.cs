/*
 * Container view that, on Start, initializes, injects itself, records its child count, and
 * announces its transform and concrete type through a GameObjectEvent.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine;
using FenbeVex.Game.Events;
using FenbeVex.IoC.Events;

namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImagePins : View
    {
        [Inject] private IEventManager eventManager;
        
        public int ChildCount { get; private set; }
        
        /// <summary>
        /// Init runs before InjectMono, and the event is sent only if injection supplied an event
        /// manager.
        /// </summary>
        private void Start()
        {
            Init();
            
            this.InjectMono();

            if (eventManager != null)
            {
                ChildCount = transform.childCount;
                eventManager.Dispatch(new GameObjectEvent {transform = transform, type = GetType()});
            }
        }
    }
}
