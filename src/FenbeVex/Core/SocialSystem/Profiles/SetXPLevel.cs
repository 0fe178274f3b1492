/*
 * A backend request that sends the given XP level to the profile update gateway, inside a private
 * data object with one xpLevel field.
 */
using FenbeVex.Core.SocialSystem.Client;

namespace FenbeVex.Core.SocialSystem.Profiles
{
    public class SetXPLevel : IBackendRequest
    {
		public SetXPLevel(int XPlevel)
		{
			var data = new InternalData();
			data.xpLevel = XPlevel;

			this.Data = data;
		}

		public string Gateway { get { return "/v1.0/me/update"; } }
		public object Data { get; set; }

		class InternalData
		{
			public int xpLevel;
			public InternalData()
			{}
		}

    }
}
