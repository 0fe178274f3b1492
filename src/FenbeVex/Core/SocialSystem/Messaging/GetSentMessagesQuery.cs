/*
 * Requests the sent messages from the backend, with an empty object as the body.
 */
using FenbeVex.Core.SocialSystem.Client;

namespace FenbeVex.Core.SocialSystem.Messaging
{
	public class GetSentMessagesQuery : IBackendRequest
	{
		public GetSentMessagesQuery()
		{
			Data = new object();
		}

		public string Gateway { get { return "/v1.0/message/getSent"; } }
		public object Data { get; set; }
	}
}
