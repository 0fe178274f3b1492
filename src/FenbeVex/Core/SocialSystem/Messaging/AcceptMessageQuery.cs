/*
 * Backend request that sends a message's uid, category, type and key to the message send gateway,
 * wrapped in a private data object.
 */
using FenbeVex.Core.SocialSystem.Client;

namespace FenbeVex.Core.SocialSystem.Messaging {
	public class AcceptMessageQuery: IBackendRequest {

		private class InternalData {
			public string uid;
			public string category;
			public string type;
			public string key;
		}

		public string Gateway {
			get {
				return "/v1.0/message/send";
			}
		}

		public object Data {
			get;
			set;
		}

		public AcceptMessageQuery(string uid, string category, string type, string key) {
			Data = new InternalData {
				uid = uid,
				category = category,
				type = type,
				key = key
			};
		}
	}
}
