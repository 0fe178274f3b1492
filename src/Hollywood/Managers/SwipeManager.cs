/*
 * Turns the mouse events it receives from the event manager into horizontal drag notifications. A
 * left press records the start point, and once the pointer is more than DragThreshold units away
 * horizontally a drag begins; every later mouse event reports its x through onDragging until the
 * left release ends the drag. Lock, Unlock and CanSwipe decide whether these events are raised.
 */
using System;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.IoC.Events;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Hollywood.Managers
{
    public class SwipeManager : IDisposable, ISingleton, Injectable, IManager
    {
        private const float ScrollAcceleration = 20000f;
        private const int DragThreshold = 20;

        public event Action<float> onDragStarted;
        public event Action<float> onDragEnded;
        public event Action<float> onDragging;

        bool canSwipe;
        public bool CanSwipe
        {
            get { return canSwipe; }
            // Setting it also sets the lock to its opposite. Until it is first set the lock stays
            // false, so drags are reported although canSwipe is false.
            set
            {
                canSwipe = value;
                SwipeLocked = !canSwipe;
            }
        }

        [Inject] private IEventManager _eventManager;

        private bool swipeLocked;
        private bool _drag;

        private Vector2? _dragStartPosition;
        private float _previousPositionTime;
        private float dragStoppedElapsedTime;

        bool SwipeLocked
        {
            set { swipeLocked = value; }
        }

        public void Init()
        {
            _eventManager.AddListener<MouseEvent>(MouseEventHandler);
        }

        public void Dispose()
        {
            _eventManager.RemoveListener<MouseEvent>(MouseEventHandler);
        }

        /// <summary>
        /// Also drops any drag in progress without raising onDragEnded, because the later release
        /// sees no active drag.
        /// </summary>
        public void Lock()
        {
            SwipeLocked = true;
            _drag = false;
        }

        /// <summary>
        /// Only lifts the lock if CanSwipe allows swiping.
        /// </summary>
        public void Unlock()
        {
            if (canSwipe)
                SwipeLocked = false;

            _drag = false;
        }

        private void MouseEventHandler(MouseEvent mouseEvent)
        {
            var eventSystem = EventSystem.current;

            if (mouseEvent.type == MouseEvent.MouseEventType.LeftDown)
            {
                // Keeps the first press point; a second press before a release does not move it.
                if (!_dragStartPosition.HasValue)
                {
                    _dragStartPosition = mouseEvent.mousePosition;
                }
            }
            else if (mouseEvent.type == MouseEvent.MouseEventType.LeftUp)
            {
                _dragStartPosition = null;
                //send drag ended
                if (_drag)
                {
                    _drag = false;
                    dragEndedHandler(mouseEvent.mousePosition);
                }
            }

            // Example: press at x = 100, then an event at x = 121 gives 21 > 20, so onDragStarted
            // reports 100 and onDragging reports 121 in the same call; x = 120 is not enough.
            if (!swipeLocked && !_drag)
            {
                if (_dragStartPosition.HasValue)
                {
                    var diffX = Mathf.Abs(_dragStartPosition.Value.x - mouseEvent.mousePosition.x);
                    if (diffX > DragThreshold)
                    {
                        _drag = true;
                        dragStartedHandler(_dragStartPosition.Value);
                    }
                }
            }

            if (_drag)
            {
                draggingHandler(mouseEvent.mousePosition);
            }
        }

        private void dragStartedHandler(Vector2 position)
        {
            if (!swipeLocked)
                onDragStarted.Dispatch(position.x);
        }

        private void dragEndedHandler(Vector2 position)
        {
            if (!swipeLocked)
                onDragEnded.Dispatch(position.x);
        }

        private void draggingHandler(Vector2 position)
        {
            if (!swipeLocked)
                onDragging.Dispatch(position.x);
        }
    }
}
