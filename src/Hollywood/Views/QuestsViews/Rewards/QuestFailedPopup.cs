/*
 * Gives a popup all the quest result behaviour of QuestCompletedPopup and also exposes it under
 * the failed-popup interface.
 */
using FenbeVex.Core.UI;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.QuestsViews.Rewards
{
	public class QuestFailedPopup : QuestCompletedPopup, IPopUpView, IMonoBehaviour, IQuestCompletedPopup, IQuestFailedPopup
	{
	}
}
