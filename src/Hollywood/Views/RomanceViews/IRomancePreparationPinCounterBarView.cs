/*
 * Declares a pin counter bar view fed by one small data struct.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public struct RomancePreparationPinCounterBarData
    {
        public int Progress;
        public int Total;
        /// <summary>
        /// Nullable, so a bar can carry no timeout at all; null is distinct from zero seconds.
        /// </summary>
        public int? TimeoutSeconds;
    }

    public interface IRomancePreparationPinCounterBarView : IUIView, IMonoBehaviour
    {
        void SetData(RomancePreparationPinCounterBarData data);
    }
}
