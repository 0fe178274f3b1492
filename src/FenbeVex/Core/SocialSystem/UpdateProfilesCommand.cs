/*
 * Replaces the stored friend profiles with clones of the given ones, keeping the co-op and gifting
 * cooldown times of users already stored. Execute returns a failed result when CanExecute is
 * false. Otherwise it builds a new dictionary keyed by UserId and assigns it to the model, so
 * stored profiles missing from the input are dropped.
 */
#region

using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

#endregion

namespace FenbeVex.Core.SocialSystem {
	public class UpdateProfilesCommand : Command {
		public UpdateProfilesCommand(IEnumerable<SocialSystemProfile> profiles) {
			this.profiles = profiles;
		}

		[Inject]
		private ISocialSystemPersistentModel model;

		[Inject]
		private ITimeProvider timeProvider;

		private readonly IEnumerable<SocialSystemProfile> profiles;

		public override CommandResult Execute() {
			if (!CanExecute) {
				return new CommandResult(false, false);
			}

			var internalModel = new Dictionary<string, SocialSystemProfile>();


			// With duplicate UserIds the later profile wins, but it takes its cooldowns from the
			// earlier clone, because the model is written inside this same loop. A null UserId
			// throws on ContainsKey.
			foreach (var profile in profiles) {
				SocialSystemProfile clonedProfile = profile.Clone();
				
				// Migrate cool down at time property.
				if (model.Profiles.ContainsKey(profile.UserId)) {
					clonedProfile.CoolDownAtTime = model.Profiles[profile.UserId].CoolDownAtTime;
					clonedProfile.GiftingCoolDownAtTime = model.Profiles[profile.UserId].GiftingCoolDownAtTime;
				}

				internalModel[profile.UserId] = clonedProfile;
				model.Profiles[profile.UserId] = clonedProfile;
			}

			model.Profiles = internalModel;
			// CanExecute is read again for the first flag, after the model has already been
			// changed.
			return new CommandResult(CanExecute, true);
		}

		private int GetInitialCooldownAtTime() {
			return timeProvider.Timestamp - 1;
		}
	}
}
