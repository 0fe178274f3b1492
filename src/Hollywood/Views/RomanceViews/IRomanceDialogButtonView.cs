/*
 * Declares a button view with Init, a settable Active flag and a click event.
 */
using System;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceDialogButtonView : IMonoBehaviour
    {
        void Init();
        bool Active { get; set; }
        event Action clickAction;
    }
}
