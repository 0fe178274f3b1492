/*
 * Requests the incoming messages from the backend, with an empty object as the body.
 */
using FenbeVex.Core.SocialSystem.Client;

namespace FenbeVex.Core.SocialSystem.Messaging
{
	public class GetIncommingMessagesQuery : IBackendRequest
	{
		public GetIncommingMessagesQuery()
		{
			Data = new object();
		}

		public string Gateway { get { return "/v1.0/message/getIncoming"; } }
		public object Data { get; set; }
	}
}
