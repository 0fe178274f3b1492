/*
 * A profile image that loads from a given URL.
 */
namespace FenbeVex.Core.SocialSystem {
	public interface ISocialSystemProfileImage {
		void Load(string url);
	}
}
