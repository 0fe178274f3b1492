/*
 * Declares a clickable sidebar item with its RectTransform; the generic variant adds SetData for a
 * typed payload.
 */
using System;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public interface ISidebarItemView
    {
        event Action OnClickEvent;
        RectTransform MyRectTransform { get; }
    }

    public interface ISidebarItemView<DataType> : ISidebarItemView
    {
        void SetData(DataType data);
    }
}
