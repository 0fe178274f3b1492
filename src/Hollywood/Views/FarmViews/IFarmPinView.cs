using System;
using UnityEngine;

namespace Hollywood.Views.FarmViews
{
    /// <summary>
    /// A farm pin on the map: its buttons as events, and the costs, texts, timer and animation
    /// the pin states set.
    /// </summary>
    public interface IFarmPinView
    {
        event Action onOpenCloseClick;
        event Action onStartClick;
        event Action onSkipClick;
        event Action onCollectClick;
        bool IsVisible { set; }
        string Name { get; }
        string IdleTimerText { set; }
        Sprite StartCostSprite { set; }
        string StartCostText { set; }
        Sprite StartButtonCostSprite { set; }
        string StartButtonCostText { set; }
        string SkipButtonCostText { set; }
        Sprite BackgroundSprite { set; }
        string TitleText { set; }
        void PlayAnimation(string value);
        void SetTimer(float progress, string time);
    }
}
