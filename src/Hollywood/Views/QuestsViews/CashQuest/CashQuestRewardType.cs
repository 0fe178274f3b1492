/*
 * Three cash quest reward sizes: Small, Medium and Big.
 */
namespace Hollywood.Views.QuestsViews.CashQuest
{
    public enum CashQuestRewardType
    {
        Small,
        Medium,
        Big
    }
}
