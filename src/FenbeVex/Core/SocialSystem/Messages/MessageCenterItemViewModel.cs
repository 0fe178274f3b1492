/*
 * Plain fields for one message center entry and its messages.
 */
namespace FenbeVex.Core.SocialSystem.Messages
{
	public class MessageCenterItemViewModel
	{
		public string title;
		public string description;
		public bool isNew;
		public SocialSystemMessage[] messages;
	}
}
