/*
 * Wraps an ExtendedButton so callers can register plain Actions as click handlers and later clear
 * all of them at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using UnityEngine.Events;
using Button = FenbeVex.UI.ExtendedButton;

namespace Hollywood.Views.UI
{    
    public class PopupNextButtonWidget : UIView
    {
        [SerializeField] public ExtendedButton nextButton;

        public void AddListener(Action action) {
            // Each call wraps the action in a new lambda, so a single handler cannot be removed
            // again; RemoveAllListeners below clears every runtime listener on the button, not
            // only the ones added here.
            nextButton.onClick.AddListener(() => {
                action();
            });

        }

        public void RemoveAllListeners() {
            nextButton.onClick.RemoveAllListeners();
        }
    }
    
}
