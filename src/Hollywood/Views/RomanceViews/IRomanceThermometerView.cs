/*
 * Declares a thermometer view with gate toggle and percentage, float progress, pin text,
 * animations played by name, and an active switch.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceThermometerView : IUIView, IMonoBehaviour
    {
        void SetGateActive(bool value);
        void SetGatePercentage(float gateProgress);
        void SetProgress(float progress);
        void SetPins(string value);
        void PlayAnimation(string animationName);
        void SetActive(bool value);
    }
}
