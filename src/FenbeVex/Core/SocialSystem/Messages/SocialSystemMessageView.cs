/*
 * Plain data grouping social messages under a title, description and new flag.
 */
namespace FenbeVex.Core.SocialSystem.Messages {
	public class SocialSystemMessageView {
		public string title;
		public string description;
		public bool isNew;
		public SocialSystemMessage[] messages;
	}
}
