/*
 * Immutable pair of an id and a uid; the constructor takes the id first, then the uid.
 */
namespace FenbeVex.Core.Social.Facebook.Components.Requests
{
	public class SentFacebookAppRequestVO
	{
		public string Uid
		{
			get;
			private set;
		}

		public string Id
		{
			get;
			private set;
		}


		public SentFacebookAppRequestVO (string id, string uid)
		{
			Id = id;
			Uid = uid;
		}
	}
}
