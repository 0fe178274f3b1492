/*
 * Declares a revive popup filled from revive view data, with separate revive and cancel button
 * events.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.RomanceSystem;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceRevivePopup : IPopUpView, IMonoBehaviour
    {
        event Action reviveButtonEvent;
        event Action cancelButtonEvent;
        void SetData(RomanceCharacterReviveViewData viewData);
    }
}
