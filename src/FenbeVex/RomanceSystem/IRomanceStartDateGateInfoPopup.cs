/*
 * Declares the start-date gate info popup, filled from milestone view data.
 */
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceStartDateGateInfoPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(RomanceCharacterMilestoneViewData data);
    }
}
