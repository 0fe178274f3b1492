/*
 * Makes an item image clickable and republishes its button clicks as the OnClickAction event.
 * Listeners are removed on destroy.
 */
using FenbeVex.Utilities;

using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.PlayerImageViews
{
    public class CareerItemView : PlayerImageItemView
    {
        public event Action OnClickAction;

        public override void Init()
        {
            base.Init();

            // The image must be a raycast target so pointer hits reach the button.
            image.raycastTarget = true;
            button.onClick.AddListener(HandleClick);
        }

        private void HandleClick()
        {
            OnClickAction.Dispatch();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Guards against a button reference that is missing or already destroyed during
            // teardown.
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }
    }
}
