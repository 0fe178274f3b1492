/*
 * Helpers for friend profiles that take the current time from the time provider. They format how
 * long ago a friend was online, compute the seconds left on the co-op and gifting cooldowns, order
 * profiles, and build randomized test profiles. All times are integer seconds. The three-argument
 * constructor supplies the formatter and localization manager that LastTimeOnline needs. The
 * one-argument constructor rejects a null time provider but leaves both of those null, so such an
 * instance supports every method except LastTimeOnline.
 */
#region

using System;
using FenbeVex.Localization;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;

#endregion

namespace FenbeVex.Core.SocialSystem {
	public class SocialSystemProfileUtils {
		private const int twoDaysInSeconds = 2 * 24 * 60 * 60;
		private const int tenDaysInSeconds = 10 * 24 * 60 * 60;
		private readonly ITimeProvider timeProvider;

		private ITimeFormatter timeFormatter;
		private ILocalizationManager localizationManager;
		public SocialSystemProfileUtils(ITimeProvider timeProvider, ITimeFormatter timeFormatter, ILocalizationManager localizationManager) {
			this.timeProvider = timeProvider;
			this.timeFormatter = timeFormatter;
			this.localizationManager = localizationManager;
		}

		public SocialSystemProfileUtils(ITimeProvider timeProvider) {
			if (timeProvider == null) {
				throw new ArgumentNullException();
			}

			this.timeProvider = timeProvider;
		}

		public string LastTimeOnline(SocialSystemProfile profile) {
			// The elapsed seconds are now minus LastOnlineAtTime. The localized format receives
			// the one unit chosen below, or an empty string for gaps over 300 days.
			return string.Format(localizationManager.Get("friendselectorwidget.timeagoformat"), GetLastOnlineTimeFormat(timeProvider.Timestamp - profile.LastOnlineAtTime));

		}

		/// <summary>
		/// Only the largest whole unit is kept and the rest is truncated: 90061 seconds gives days
		/// = 1 and formats one day, while 7200 gives days = 0 and hours = 2. A negative gap, from a
		/// future LastOnlineAtTime, fails every &gt; 0 test and is formatted as negative seconds.
		/// </summary>
		private string GetLastOnlineTimeFormat(int timeInSeconds) {

			int days = timeInSeconds / 24 / 60 / 60;
			if(days > 300) {
				return string.Empty;
			}

			if(days > 0) {
				return timeFormatter.formatTime(days, 0, 0, 0, true);
			}
	
			int hours = timeInSeconds / 60 / 60;
			if(hours > 0) {
				return timeFormatter.formatTime(0, hours, 0, 0, true);
			}
		
			int minutes = timeInSeconds / 60;
			if(minutes > 0) {
				return timeFormatter.formatTime(0, 0, minutes, 0, true);
			}

			return timeFormatter.formatTime(0, 0, 0, timeInSeconds, true);
		}

		/// <summary>
		/// This is positive while the cooldown runs and zero or negative once CoolDownAtTime has
		/// passed. A stored 0 gives minus the current timestamp.
		/// </summary>
		public int GetCooldownTimeLeft(SocialSystemProfile profile) {
			return profile.CoolDownAtTime - GetTimeStamp();
		}

		public int GetGiftingCooldownTimeLeft(SocialSystemProfile profile) {
			return profile.GiftingCoolDownAtTime - GetTimeStamp();
		}

		/// <summary>
		/// Orders profiles by latest gifting cooldown first, then most recently online, then lowest
		/// level. With equal cooldowns and LastOnlineAtTime values of 500 for a and 900 for b,
		/// 900.CompareTo(500) is positive, so b sorts before a.
		/// </summary>
		public int Compare(SocialSystemProfile a, SocialSystemProfile b) {
			int result;

			result = b.GiftingCoolDownAtTime.CompareTo(a.GiftingCoolDownAtTime);
			if (result != 0) {
				return result;
			}

			result = b.LastOnlineAtTime.CompareTo(a.LastOnlineAtTime);
			if (result != 0) {
				return result;
			}

			return a.Level.CompareTo(b.Level);
		}

		private static int ScaleLastOnline(int value) {
			if (value <= twoDaysInSeconds) {
				value = twoDaysInSeconds;
			} else if (value <= tenDaysInSeconds) {
				value = tenDaysInSeconds;
			}

			return value;
		}

		public SocialSystemProfile GetFakeProfile(string id) {

			int now = GetTimeStamp();
			// Range(0, 3) on ints returns 0, 1 or 2, so the offset reaches back up to 2, 10 or 300
			// days. For example, value 0.5 with index 1 gives 0.5 * 10 * 86400 = 432000 seconds,
			// which is then negated into the past.
			int randomOnline = (int)Math.Round((UnityEngine.Random.value * new int[] { 2, 10, 300, 1000 }[UnityEngine.Random.Range(0, 3)]) * 24f * 60f * 60f * -1f);
			// When Random.value exceeds 0.7, roughly three times in ten, the cooldown ends 300
			// seconds from now. Otherwise it ended 300 seconds ago. GiftingCoolDownAtTime keeps
			// its default of 0.
			int randomCoolDown = 300 * ((UnityEngine.Random.value > 0.7 ) ? 1 : -1);

			var profile = new SocialSystemProfile {
				FacebookId = id,
				UserId = id,
				Name = "User name " + id,
				PictureUrl = "http://placehold.it/128x128&text=" + id,
				Level = UnityEngine.Random.Range(1, 100),
				LastOnlineAtTime = now + randomOnline,
				CoolDownAtTime = now + randomCoolDown,
				CharacterItems = MockCharacterItems()
			};

			return profile;
		}

		private int GetTimeStamp() {
			return timeProvider.Timestamp;
		}

		/// <summary>
		/// Returns fixed arrays in which every worn item and worn color also appears in the
		/// matching bought list.
		/// </summary>
		private FriendsItems MockCharacterItems() {
			string[] skin = new string[] { "PlayerFCustomization_Shoes01_2", "PlayerFCustomization_Trousers05_2", "PlayerFCustomization_Shirt02_1_2", "PlayerFCustomization_Hair_06", "Glasses_01", "PlayerFFace_Eyebrows_2", "PlayerFFace_Eyelashes_default", "PlayerFFace_Nose_1", "PlayerFFace_Lips_4", "PlayerFFace_Eyeshape_4", "PlayerFFace_4"};
			string[] skinc = new string[] { "Hair_01", "Face_Skin_03", "Lipstick_08", "Eyeshadow_5"};

			string[] bought = new string[] { "PlayerFCustomization_Shoes01_2", "PlayerFCustomization_Trousers05_2", "PlayerFCustomization_Shirt02_1_2", "PlayerFCustomization_Hair_06", "Glasses_01", "PlayerFFace_Eyebrows_2", "PlayerFFace_Eyelashes_default", "PlayerFFace_Nose_1", "PlayerFFace_Lips_4", "PlayerFFace_Eyeshape_4", "PlayerFFace_4", 
				"PlayerFCustomization_Shoes01_1",
				"PlayerFCustomization_Shoes01_2",
				"PlayerFCustomization_Shoes01_3",
				"PlayerFCustomization_Shoes01_4",
				"PlayerFCustomization_Shoes01_2",
				"PlayerFCustomization_Shoes02_1_1",
				"PlayerFCustomization_Shoes02_1_2",
				"PlayerFCustomization_Glasses05_1_1",
				"PlayerFCustomization_Glasses05_1_2",
				"PlayerFCustomization_Glasses05_1_3",
				"PlayerFCustomization_Skirt02_1_3"			
			};
			string[] boughtc = new string[] { "Hair_01", "Face_Skin_03", "Lipstick_08", "Eyeshadow_5",
				"Lipstick_01",
				"Lipstick_03",
				"Lipstick_05",
				"Lipstick_07"
			}; 
			FriendsItems characterItems = new FriendsItems {
				 wornItems = skin,
				 wornColors = skinc,
				 boughtItems = bought,
				 boughtColors= boughtc 

					
			};
			return characterItems;
		}
	}
}
