/*
 * Friend profile data as exchanged in JSON, plus the items that friend owns and wears. Each
 * profile property maps to a camelCase JSON name, and the picture image is left out of
 * serialization. The image is created on first access and loaded from PictureUrl. A new profile
 * starts with an empty FriendsItems. Clone copies the scalar fields and calls FriendsItems.Clone,
 * and it does not carry the image over.
 */
#region

using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Game.Characters;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

#endregion

namespace FenbeVex.Core.SocialSystem {
	/// <summary>
	/// The item collections start null; Clone copies each one that is set and keeps null for the
	/// rest.
	/// </summary>
	public class FriendsItems {
		public IEnumerable<string> boughtItems;
		public IEnumerable<string> boughtColors;
		public IEnumerable<string> wornItems;
		public IEnumerable<string> wornColors;

		public FriendsItems() {}

		public FriendsItems Clone() {
			var clone = new FriendsItems();

			clone.boughtItems = boughtItems == null ? null : boughtItems.ToList<string>();
			clone.boughtColors = boughtColors == null ? null : boughtColors.ToList<string>();
			clone.wornColors = wornColors == null ? null : wornColors.ToList<string>();
			clone.wornItems = wornItems == null ? null : wornItems.ToList<string>();

			return clone;
		}

		/// <summary>
		/// Only the worn items and colors carry over, assigned as they are; the bought collections
		/// are not used.
		/// </summary>
		public CharacterItems FriendsToCharacterItems() {
			var characterItems = new CharacterItems();
			characterItems.wornItems = wornItems;
			characterItems.wornColors = wornColors;
			return characterItems;
		}
	}
	[System.Serializable]
	public class SocialSystemProfile : ICloneable<SocialSystemProfile> {
		private SocialSystemProfileImage profileImage;

		/// <summary>
		/// Starting with a FriendsItems instance lets Clone call CharacterItems.Clone on a new
		/// profile. If deserialization sets it to null, Clone throws NullReferenceException.
		/// </summary>
		public SocialSystemProfile() {
			CharacterItems = new FriendsItems();
		}

		#region ISocialSystemProfile implementation

		[JsonProperty(PropertyName = "facebookId")]
		public string FacebookId { get; set; }

		[JsonProperty(PropertyName = "userId")]
		public string UserId { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "pictureUrl")]
		public string PictureUrl { get; set; }

		[JsonProperty(PropertyName = "level")]
		public int Level { get; set; }

		[JsonProperty(PropertyName = "lastOnlineAtTime")]
		public int LastOnlineAtTime { get; set; }

		[JsonProperty(PropertyName = "coolDownAtTime")]
		public int CoolDownAtTime { get; set; }

		[JsonProperty(PropertyName = "giftingCoolDownAtTime")]
		public int GiftingCoolDownAtTime { get; set; }

		/// <summary>
		/// Excluded from JSON because the image is built at run time from PictureUrl.
		/// </summary>
		[JsonIgnore]
		public ISocialSystemProfileImage ProfileImage {
			// Created and loaded only on the first read. Changing PictureUrl afterwards does not
			// reload an image that already exists.
			get {
				if (profileImage == null) {
					profileImage = new SocialSystemProfileImage();
					profileImage.Load(PictureUrl);
				}

				return profileImage;
			}
		}

		[JsonProperty(PropertyName = "characterItems")]
		public FriendsItems CharacterItems { get; set; }
		#endregion

		#region ICloneable implementation

		/// <summary>
		/// The private image field is not copied, so the clone creates and loads its own image on
		/// first access.
		/// </summary>
		public SocialSystemProfile Clone() {
			return new SocialSystemProfile {
				FacebookId = FacebookId,
				UserId = UserId,
				Name = Name,
				PictureUrl = PictureUrl,
				Level = Level,
				LastOnlineAtTime = LastOnlineAtTime,
				CoolDownAtTime = CoolDownAtTime,
				GiftingCoolDownAtTime = GiftingCoolDownAtTime,
				CharacterItems = CharacterItems.Clone()
			};
		}

		#endregion
	}
}
