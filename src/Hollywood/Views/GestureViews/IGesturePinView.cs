using System;
using System.Collections.Generic;
using FenbeVex.GameResourceSystem;
using FenbeVex.GestureSystem;
using UnityEngine;

namespace Hollywood.Views.GestureViews
{
    /// <summary>
    /// A gesture pin on the map: its button, the character choice and the spawn points of a gesture
    /// conversation.
    /// </summary>
    public interface IGesturePinView
    {
        event Action<bool> gestureButtonClickEvent;
        event Action<int> characterSelectedEvent;
        bool IsVisible { set; }
        string Name { get; }
        Transform NPCSpawnTranform { get; }
        Transform PlayerSpawnTransform { get; }
        void SetData(IList<GestureCharacterViewData> characterViewData, IList<RequiredResourceViewData> resourceViewData);
    }
}
