/*
 * Sets the gifting cooldown end time on one stored profile. ExecutionErrors reports an error when
 * the user id is not among the persistent profiles. Execute returns a failed result when
 * CanExecute is false. Otherwise it writes the current timestamp plus the configured gifting
 * cooldown.
 */
#region

using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using Hollywood.Configs;

#endregion

namespace FenbeVex.Core.SocialSystem {
	public class SetNextProfileGiftingCooldownCommand : Command {
		public SetNextProfileGiftingCooldownCommand(string userId) {
			this.userId = userId;
		}

		[Inject]
		private ISocialSystemPersistentModel model;

		[Inject]
		private ITimeProvider timeProvider;

		[Inject]
		private Config config;

		private readonly string userId;

		public override CommandResult Execute() {
			if (!CanExecute) {
				return new CommandResult(false, false);
			}

			model.Profiles[userId].GiftingCoolDownAtTime = GetNextGiftingCooldownAtTime();

			return new CommandResult(true, true);
		}

		public override CommandError[] ExecutionErrors {
			get {
				if (!model.Profiles.ContainsKey(userId)) {
					return new[] {
						new CommandError(string.Format("The profiles collection does not contains facebook id {0}", userId))
					};
				}

				return base.ExecutionErrors;
			}
		}

		public int GetNextGiftingCooldownAtTime() {
			// Converts hours to seconds and adds them to the current timestamp:
			// giftingCooldownHours of 12 gives Timestamp + 43200.
			int coolDownSeconds = config.Game.giftingCooldownHours * 60 * 60;
			return timeProvider.Timestamp + coolDownSeconds;
		}
	}
}
