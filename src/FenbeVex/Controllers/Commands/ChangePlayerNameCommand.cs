/*
 * Command that sets the injected user model's player name to the string captured at construction;
 * tracking is a separate Track call that Execute itself never makes.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;

namespace FenbeVex.Controllers.Commands
{
	public class ChangePlayerNameCommand : Command
	{
		[Inject]
		private ITrackingUtilities trackUtils;

		[Inject]
		private UserDataModel userDataModel;

		private string playerName;

		public ChangePlayerNameCommand(string name)
		{
			this.playerName = name;
		}

		public override CommandResult Execute()
		{
			userDataModel.PlayerName = playerName;
			return new CommandResult(true, true);
		}

        public void Track()
		{
			trackUtils.TrackChangePlayerName();
		}
	}
}
