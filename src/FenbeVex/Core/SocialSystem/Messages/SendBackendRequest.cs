/*
 * Wraps a message as a send request, using the message object itself as the request data.
 */
using FenbeVex.Core.SocialSystem.Client;
using FenbeVex.Core.SocialSystem.Messages;

namespace FenbeVex.Core.SocialSystem.Messages
{
	public class SendBackendRequest : IBackendRequest
	{
		public SendBackendRequest(SocialSystemMessage data)
		{
			Data = data;
		}

		public virtual string Gateway { get { return "/v1.0/message/send"; } }
		public object Data { get; set; }

		public class LoginData
		{
			public string accessToken;
		}
	}
}
