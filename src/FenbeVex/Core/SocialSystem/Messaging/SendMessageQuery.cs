/*
 * Builds the send endpoint body from the four identifying fields as strings; the model passes
 * category and type as enum names. It uses the same gateway as SendBackendRequest.
 */
using FenbeVex.Core.SocialSystem.Client;

namespace FenbeVex.Core.SocialSystem.Messaging
{
	public class SendMessageQuery : IBackendRequest
	{
		public SendMessageQuery(string uid, string category, string type, string key)
		{
			Data = new InternalData
			{
				uid = uid,
				category = category,
				type = type,
				key = key
			};
		}    

		public string Gateway { get { return "/v1.0/message/send"; } }
		public object Data { get; set; }

		private class InternalData
		{
			public string uid;
			public string category;
			public string type;
			public string key;
		}
	}
}
