/*
 * Builds reward widget data from a resource transaction, e.g. Value 50 with a name translating to
 * "Coins" gives "+50 Coins" and the resource sprite.
 */
using FenbeVex.Localization; 
using FenbeVex.UserResourceEngine.Models;

namespace Hollywood.Views.CoopQuestViews
{
    public class SocialSystemRewardWidgetData : Rewards.RewardWidgetData
    {
        public SocialSystemRewardWidgetData(GameResourceTransaction data)
        {
            Message = $"+{data.Value} {data.resource.resourceName.Translate()}"; 
            Icon = data.resource.sprite;
        }
    }
}
