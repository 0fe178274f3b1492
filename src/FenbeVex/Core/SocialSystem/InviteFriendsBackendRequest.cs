/*
 * Builds the body for the friend invite endpoint: the social network is fixed to facebook, and the
 * recipient uid array is passed as given.
 */
using FenbeVex.Core.SocialSystem.Client;

namespace FenbeVex.Core.SocialSystem
{
	public class InviteFriendsBackendRequest : IBackendRequest
	{
		public InviteFriendsBackendRequest(string[] uids)
		{
			Data = new InternalData
			{
				socialNetwork = "facebook",
				uids = uids	
			};
		}

		public string Gateway { get { return "/v1.0/friends/invite"; } }
		public object Data { get; set; }

		private class InternalData
		{
			public string socialNetwork;
			public string[] uids;
		}
	}
}
