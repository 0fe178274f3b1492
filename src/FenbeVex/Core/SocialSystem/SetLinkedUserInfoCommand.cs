/*
 * Command that captures a linked user's id and name at construction. On execution it writes both
 * into the injected persistent social model and always returns a successful result.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Core.SocialSystem
{
	public class SetLinkedUserInfoCommand : Command
	{
		[Inject]
		private	ISocialSystemPersistentModel persistentModel;

		private string linkedUserID;
		private string linkedUserName;

		public SetLinkedUserInfoCommand(string userID, string userName)
		{
			linkedUserID = userID;
			linkedUserName = userName;
		}

		public override CommandResult Execute()
		{
			persistentModel.LinkedUserID = linkedUserID;
			persistentModel.LinkedUserName = linkedUserName;

			return new CommandResult(true, true);
		}
	}
}
