/*
 * Stores a chosen romantic interest on the user data model passed in; Execute does no validation
 * and always reports success.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RelationshipSystem;
using FenbeVex.UserSystem;

namespace FenbeVex.Controllers.Commands
{
	public class RomanticInterestSelectionCommand : Command
	{
		public RomanticInterest romanticInterest;
		private UserDataModel user;

		public RomanticInterestSelectionCommand(RomanticInterest romanticInterest, UserDataModel user)
		{
			this.romanticInterest = romanticInterest;
			this.user = user;	
		}

		public override CommandResult Execute()
		{
			user.RomanticInterest = romanticInterest;
			return new CommandResult(true, true);
		}
	}
}
