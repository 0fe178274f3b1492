/*
 * Option button used for active quests, adding nothing to OptionButtonView.
 */
namespace Hollywood.Views.QuestsViews
{
    public class ActiveQuestOptionButtonView : OptionButtonView
    {
    }
}
