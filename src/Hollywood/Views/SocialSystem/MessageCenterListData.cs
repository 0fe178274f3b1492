/*
 * Wraps one view model as a list item; the setter lets the wrapped model be swapped.
 */
namespace Hollywood.Views.SocialSystem
{
	public class MessageCenterListData
	{
		public MessageCenterListData(MessageCenterItemViewModel viewModel)
		{
			MessageCenterItemViewModel = viewModel;
		}

		public MessageCenterItemViewModel MessageCenterItemViewModel { get; set; }
	}
}
