/*
 * True while the model's temptation pause timestamp lies ahead of the time provider's current
 * timestamp.
 */
using ParadoxNotion.Design;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTemptationPauseTimeLeftCondition : RomanceCondition
    {
        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return "Tempation pause time left";
            }
        }

        protected override bool OnCheck()
        {
            // Strictly positive means time remains. When the timestamps are equal, the result is
            // false.
            int difference = this.model.TemptationPauseTimestamp - this.timeProvider.Timestamp;
            return difference > 0;
        }
    }
}
