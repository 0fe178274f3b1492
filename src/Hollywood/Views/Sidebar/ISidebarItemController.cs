/*
 * Declares a selectable sidebar item with a Selected flag, a bool selection-change event, its
 * RectTransform and Destroy.
 */
using System;
using UnityEngine;

namespace Hollywood.Views.Sidebar
{
    public interface ISidebarItemController
    {
        event Action<bool> OnSelectionChange;
        bool Selected { get; set; }
        RectTransform Transform { get; }
        void Destroy();
    }
}
