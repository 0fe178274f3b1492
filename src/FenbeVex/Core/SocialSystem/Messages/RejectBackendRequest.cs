/*
 * Builds the body for rejecting a message with the same fields as the accept request: uid, key,
 * category and type as enum names, and the amount.
 */
using FenbeVex.Core.SocialSystem.Client;
using FenbeVex.Core.SocialSystem.Messages;

namespace FenbeVex.Core.SocialSystem.Messages
{
	public class RejectBackendRequest : IBackendRequest
	{
		public RejectBackendRequest(SocialSystemMessage message, int amount)
		{
			Data = new InternalData
			{
				uid = message.uid,
				category = message.category.ToString(),
				type = message.type.ToString(),
				key = message.key,
				amount = amount
			};

		}

		/// <summary>
		/// Virtual, so a subclass can point at another endpoint.
		/// </summary>
		public virtual string Gateway { get { return "/v1.0/message/reject"; } }
		public object Data { get; set; }

		public class InternalData
		{
			public string uid;
			public string category;
			public string type;
			public string key;
			public int amount;
		}
	}
}
