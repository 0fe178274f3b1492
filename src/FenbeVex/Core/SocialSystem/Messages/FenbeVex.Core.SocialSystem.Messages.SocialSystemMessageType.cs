/*
 * Social message kinds with explicit numeric values from 0 to 3.
 */
namespace FenbeVex.Core.SocialSystem.Messages
{
    public enum SocialSystemMessageType
    {
        invite = 0,
        questReward = 1,
        purchasedGift = 2,
        message = 3
    }
}
