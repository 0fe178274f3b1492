/*
 * Holds the requests list that the incoming and sent queries parse into.
 */
using System.Collections.Generic;

namespace FenbeVex.Core.SocialSystem.Messaging
{
	public class MessagesContainer
	{
		public List<SocialSystemRemoteMessage> requests;
	}
}
