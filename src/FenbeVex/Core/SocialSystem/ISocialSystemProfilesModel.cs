/*
 * A model exposing social profiles in a settable dictionary keyed by string.
 */
using System.Collections.Generic;

namespace FenbeVex.Core.SocialSystem {
	public interface ISocialSystemProfilesModel {
		Dictionary<string, SocialSystemProfile> Profiles { get; set; }
	}
}
