/*
 * Landing popup for dress-up: reports start, customise, randomise, settings and close through
 * events, and can be locked, faded or refreshed.
 */
using System;
using FenbeVex.Core.UI;

namespace Hollywood.Views.DressUpViews
{
    public interface ILandingViewDressUp : IPopUpView
    {
        event Action OnStartClick;
        event Action OnCustomizeClick;
        event Action OnRandomizeClick;
        event Action OnSettingsClick;
        event Action OnClose;
        bool Interactable { get; set; }
        void UpdateCharacter();
        void FadeOut();
    }
}
