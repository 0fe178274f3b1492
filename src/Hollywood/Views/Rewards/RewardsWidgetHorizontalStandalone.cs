/*
 * A RewardsWidget subtype that changes nothing, distinct by type only.
 */
namespace Hollywood.Views.Rewards
{
    public class RewardsWidgetHorizontalStandalone : RewardsWidget
    {
    }
}
