/*
 * Keyed collection of social profiles, serialized under "profiles", which can be cloned.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using Newtonsoft.Json;

namespace FenbeVex.Core.SocialSystem {
	public class SocialSystemProfilesModel: IModel, ISocialSystemProfilesModel {

		public SocialSystemProfilesModel() {
			// A new instance starts with an empty dictionary, so Profiles is not null right after
			// construction.
			if (Profiles == null) {
				Profiles = new Dictionary<string, SocialSystemProfile>();
			}
		}

		#region ICloneable implementation

		public SocialSystemProfilesModel Clone() {
			SocialSystemProfilesModel clone = new SocialSystemProfilesModel();
			// The clone's empty dictionary is replaced with the result of
			// CloneUtils.CloneDictionary applied to this instance's profiles.
			clone.Profiles = CloneUtils.CloneDictionary(this.Profiles);

			return clone;
		}

		#endregion

		#region ISocialSystemProfilesModel implementation

		[JsonProperty (PropertyName = "profiles")]
		public Dictionary<string, SocialSystemProfile> Profiles {
			get;
			set;
		}

		#endregion

	}
}
