/*
 * Declares a relationship slot upgrade confirmation popup shown with an int cost, with accept and
 * decline events.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IUpgradeRelationshipSlotConfirmationPopup : IPopUpView, IMonoBehaviour
    {
        event Action OnAccept;
        event Action OnDecline;
        void SetData(int cost);
    }
}
