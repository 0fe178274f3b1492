/*
 * True while the model's call timestamp is still ahead of the provider's current timestamp.
 */
using ParadoxNotion.Design;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCallTimeLeftCondition : RomanceCondition
    {
        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return "Romance call time left";
            }
        }

        protected override bool OnCheck()
        {
            // A strictly positive difference is required, so the condition turns false once the
            // two timestamps are equal.
            int difference = this.model.CallTimestamp - this.timeProvider.Timestamp;
            return difference > 0;
        }
    }
}
