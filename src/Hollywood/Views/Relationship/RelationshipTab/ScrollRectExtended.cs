/*
 * Extends ScrollRect to track whether the user is dragging. After the base drag handling runs,
 * UserDragging is updated, and OnUserDragging reports true when a drag starts and false when it
 * ends.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FenbeVex.Utilities;


namespace Hollywood.Views.Relationship.RelationshipTab
{
    public class ScrollRectExtended : ScrollRect
    {
        public event Action<bool> OnUserDragging;

        public bool UserDragging
        {
            get; private set;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            this.UserDragging = true;

            this.OnUserDragging.Dispatch(true);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            this.UserDragging = false;

            this.OnUserDragging.Dispatch(false);
        }
    }
}
