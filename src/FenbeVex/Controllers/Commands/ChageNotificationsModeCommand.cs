/*
 * Command that writes the on/off flag given at construction into the supplied user model's
 * notifications setting; that model is passed in by the caller, not injected.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserSystem;

namespace FenbeVex.Controllers.Commands
{
	public class ChageNotificationsModeCommand : Command
	{
        public UserDataModel userModel;

		private bool on;

		public ChageNotificationsModeCommand(UserDataModel notificationsModel, bool on)
		{
            this.userModel = notificationsModel;
			this.on = on;
		}

		public override CommandResult Execute()
		{
            userModel.NotificationsEnabled = on;
			// Always reports the same result, whether or not the flag actually changed.
			return new CommandResult(true, true);
		}
	}
}
