/*
 * Declares an empty class with no fields, members or behaviour.
 */
using FenbeVex.Core.SocialSystem;

namespace Assets.FenbeVex.Core.SocialSystem.Messaging
{
	public class GetMessagesResponse
	{

	}
}
