/*
 * Cheat that sets the six time-offset components (months, weeks, days, hours, minutes, seconds) of
 * the time provider model. It writes and logs only when at least one component differs from the
 * model. The log entry is a formatted description added directly to the cheat list, because
 * Execute never calls base.Execute. The same change decides both the result's flush flag and
 * ShouldFlush.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities.TimeUtils;

namespace FenbeVex.Game.Controller.Commands.Cheats
{
    public class TimeOffsetCommand : CheatCommand
    {
        [Inject]
        private TimeProviderModel model;

        private int monthOffset;
        private int weekOffset;
        private int dayOffset;
        private int hourOffset;
        private int minOffset;
        private int secOffset;
        /// <summary>
        /// Starts false and is set true only when values change; it is never reset, so re-running
        /// an instance keeps reporting true.
        /// </summary>
        private bool shouldFlush;

        public TimeOffsetCommand(
            int monthOffset,
            int weekOffset,
            int dayOffset,
            int hourOffset,
            int minOffset,
            int secOffset)
        {
            this.monthOffset = monthOffset;
            this.weekOffset = weekOffset;
            this.dayOffset = dayOffset;
            this.hourOffset = hourOffset;
            this.minOffset = minOffset;
            this.secOffset = secOffset;
        }

        public override CommandResult Execute()
        {
            // Example: the model has every offset at 0 and the command's day offset is 1, so all
            // six fields are rewritten. If all six already match, nothing is written or logged.
            if (model.MonthsOffset != monthOffset ||
                model.WeeksOffset != weekOffset ||
                model.DaysOffset != dayOffset ||
                model.HourOffset != hourOffset ||
                model.MinOffset != minOffset ||
                model.SecOffset != secOffset)
            {
                model.MonthsOffset = monthOffset;
                model.WeeksOffset = weekOffset;
                model.DaysOffset = dayOffset;
                model.HourOffset = hourOffset;
                model.MinOffset = minOffset;
                model.SecOffset = secOffset;
                // Arguments (0,1,2,0,0,0) produce "Set time offset 0 m, 1 w, 2 d, 0 h, 0 min 0
                // sec".
                var cheatStr = "Set time offset {0} m, {1} w, {2} d, {3} h, {4} min {5} sec";
                cheatsModel.cheatsApplied.Add(string.Format(
                  cheatStr,
                  monthOffset, weekOffset, dayOffset,
                  hourOffset, minOffset, secOffset
                  ));
                shouldFlush = true;
            }
            return new CommandResult(true, shouldFlush);
        }

        public override bool ShouldFlush
        {
            get
            {
                return shouldFlush;
            }
        }
    }
}
