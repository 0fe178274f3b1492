/*
 * Holds the start time of a recording to replay, carried inside the game state; values below 1
 * make PlayRecordItem do nothing.
 */
namespace FenbeVex.ClickRecorderSystem
{
    using FenbeVex.Core.Patterns.Clone;

    public class ClickRecorderModel : ICloneable<ClickRecorderModel>
    {
        public int currentPlayingItemStartTime;

        public ClickRecorderModel Clone()
        {
            var result = new ClickRecorderModel();
            result.currentPlayingItemStartTime = this.currentPlayingItemStartTime;
            return result;
        }
    }
}
