/*
 * Command that writes the auto-login choice given at construction into the injected persistent
 * social model when executed, and always returns a successful result.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Core.SocialSystem
{
	public class SetAutoLoginCommand : Command
	{
		[Inject]
		private	ISocialSystemPersistentModel persistentModel;

		private bool useAutoLogin;

		public SetAutoLoginCommand(bool useAutoLogin)
		{
			this.useAutoLogin = useAutoLogin;
		}

		public override CommandResult Execute()
		{
			persistentModel.UseAutologin = useAutoLogin;

			return new CommandResult(true, true);
		}
	}
}
