/*
 * One event type for the click recorder; type selects the action, and the other fields carry its
 * object or recording.
 */
namespace FenbeVex.ClickRecorderSystem
{
    using FenbeVex.IoC.Events;
    using UnityEngine;

    public class ClickRecorderEvent : GameEvent
    {
        public ClickRecorderEventType type;
        public GameObject clickedObject;
        public RecorderItem recorderItem;
    }
}
