/*
 * Builds the body for accepting a message: its uid and key, its category and type as enum name
 * strings, and the accepted amount.
 */
using FenbeVex.Core.SocialSystem.Client;
using FenbeVex.Core.SocialSystem.Messages;

namespace FenbeVex.Core.SocialSystem.Messages
{
	public class AcceptBackendRequest : IBackendRequest
	{
		public AcceptBackendRequest(SocialSystemMessage message, int amount)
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
		/// Virtual, so a subclass can target another endpoint with the same body.
		/// </summary>
		public virtual string Gateway { get { return "/v1.0/message/accept"; } }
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
