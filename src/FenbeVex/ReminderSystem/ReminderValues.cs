/*
 * Per-reminder state: the count of quests seen since counting began, whether counting has started,
 * and whether the reminder is finished. Clone copies all three fields.
 */
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.ReminderSystem
{
    public class ReminderValues : ICloneable<ReminderValues>
    {
        public int numberOfQuestsToRemind;
        public bool canCount;
        public bool done;

        public ReminderValues Clone()
        {
            var res = new ReminderValues();
            res.numberOfQuestsToRemind = numberOfQuestsToRemind;
            res.canCount = canCount;
            res.done = done;
            return res;
        }
    }
}
