/*
 * Popup view that adds no behaviour to PopupView.
 */
using FenbeVex.UI;

namespace Hollywood.Views.UI
{
	public class GenericPopup : PopupView
	{
	}
}
