/*
 * Builds the request body for the friends endpoint: a single network entry whose login data
 * carries the given access token.
 */
using System.Collections.Generic;
using FenbeVex.Core.SocialSystem.Client;

namespace FenbeVex.Core.SocialSystem.Friends
{
	public class FriendsBackendRequest : IBackendRequest
	{
		public FriendsBackendRequest(string facebookToken)
		{
			Data = new InternalData 
			{
				networks = new List<LoginRequest> 
				{ 
					new LoginRequest
					{
						loginData = new LoginData{accessToken = facebookToken}
					}
				}
			};
		}

		public string Gateway { get { return "/v1.0/friends"; } }
		public object Data { get; set; }

		private class InternalData
		{
			public IEnumerable<LoginRequest> networks;
		}

		private class LoginRequest
		{
			/// <summary>
			/// Every entry built here keeps this default login type.
			/// </summary>
			public string loginType = "facebook";
			public LoginData loginData;
		}

		public class LoginData
		{
			public string accessToken;
		}
	}
}
