/*
 * Has the same data calls as the preparation-complete popup, plus a startEvent.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomancePreparationPopup : IPopUpView, IMonoBehaviour
    {
        event Action startEvent;
        void SetData(string title, string description);
        void SetBonusData(float progress);
    }
}
