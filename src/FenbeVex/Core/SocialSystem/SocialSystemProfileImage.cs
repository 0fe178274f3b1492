/*
 * The profile image type behind ISocialSystemProfileImage. As written, Load, FetchPicture and
 * Update return without doing any work.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace FenbeVex.Core.SocialSystem {
	public class SocialSystemProfileImage : ISocialSystemProfileImage {
		public void Load(string url) {
		}

		IEnumerator FetchPicture(string url) {
			yield break;
		}

		private void Update(Texture2D texture) {
		}
	}
}
