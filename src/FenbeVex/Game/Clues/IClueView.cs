/*
 * Declares a MonoBehaviour-backed pop-up view that takes its data from an IClueViewModel.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Clues
{
    public interface IClueView : IPopUpView, IMonoBehaviour
    {
        void SetData(IClueViewModel clueViewModel);
    }
}
