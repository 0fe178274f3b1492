/*
 * Persistent social state: friend profiles keyed by string id, the linked user's id and name, an
 * invite installs count and an autologin flag. A new model starts with an empty profile dictionary
 * and empty linked-user strings. Clone builds a new model, passes the dictionary through
 * CloneUtils and copies the other fields directly.
 */
#region

using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC.MCVS;
using Newtonsoft.Json;

#endregion

namespace FenbeVex.Core.SocialSystem {
	public class SocialSystemPersistentModel : ICloneable<SocialSystemPersistentModel>, IModel,
		ISocialSystemPersistentModel {
		public SocialSystemPersistentModel() {
			if (Profiles == null) {
				Profiles = new Dictionary<string, SocialSystemProfile>();
			}

			LinkedUserID = string.Empty;
			LinkedUserName = string.Empty;
		}

		#region ISocialSystemPersistentModel implementation

		[JsonProperty(PropertyName = "profiles")]
		public Dictionary<string, SocialSystemProfile> Profiles { get; set; }

		public string LinkedUserID { get; set; }
		public string LinkedUserName { get; set; }
		public uint InviteInstallsCount { get; set; }
		public bool UseAutologin { get; set; }

		#endregion

		#region ICloneable implementation

		public SocialSystemPersistentModel Clone() {
			// The object initializer runs after the constructor, so its defaults for Profiles and
			// the linked-user strings are replaced by this model's values.
			return new SocialSystemPersistentModel {
				Profiles = CloneUtils.CloneDictionary(Profiles),
				InviteInstallsCount = InviteInstallsCount,
				UseAutologin = UseAutologin,
				LinkedUserID = LinkedUserID,
				LinkedUserName = LinkedUserName
			};
		}

		#endregion
	}
}
