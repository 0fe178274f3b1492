/*
 * Declares the start-errand popup, set up with one character config.
 */
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceStartErrandPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(CharacterConfig character);
    }
}
