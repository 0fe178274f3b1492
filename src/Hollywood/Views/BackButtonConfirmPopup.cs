/*
 * ConfirmPopup marked as the back-button confirm popup, adding no behaviour.
 */
namespace Hollywood.Views
{
	using FenbeVex.Game.CommonUI;

	public class BackButtonConfirmPopup :
		ConfirmPopup,
		IBackButtonConfirmPopup
	{
		public BackButtonConfirmPopup()
		{}
	}
}
