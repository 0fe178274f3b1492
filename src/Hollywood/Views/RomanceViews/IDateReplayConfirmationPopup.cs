/*
 * Declares a replay confirmation popup shown with an int cost, with accept and decline events.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IDateReplayConfirmationPopup : IPopUpView, IMonoBehaviour
    {
        event Action OnAccept;
        event Action OnDecline;
        void SetData(int cost);
    }
}
