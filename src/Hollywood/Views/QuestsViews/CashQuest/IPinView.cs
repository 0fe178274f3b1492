/*
 * Declares the pin's display. It has settable click limit, progress, value text, action text and
 * energy left, an OnClick event, and animation triggers set by name.
 */
using System;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public interface IPinView  
    {
        event Action OnClick;
       
        string Name { get; }

        int MaxClicks { get; set; }

        int Progress { get; set; }

        string Value { get; set; }

        string ActionText { get; set; }

        int EnergyLeft { get; set; }
        void SetAnimationTrigger(string trigger);
    }
}
