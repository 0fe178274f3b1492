/*
 * Command that writes a reminder's values into the injected ReminderSystemModel under the given
 * key, replacing any earlier entry.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.ReminderSystem
{
    public class SetReminderCommand : Command
    {
        [Inject] private ReminderSystemModel model;

        string key;
        ReminderValues value;

        public SetReminderCommand(string key,ReminderValues value)
        {
            this.key = key;
            this.value = value;
        }


        /// <summary>
        /// The model field must have been injected before this runs; ReminderSystemManager.Set does
        /// that itself.
        /// </summary>
        public override CommandResult Execute()
        {
            model.Set(key, value);
            return new CommandResult(true, true);
        }
    }
}
