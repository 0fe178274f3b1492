/*
 * Exposes the invite install count, its unsigned maximum, and the configured invite reward.
 */
namespace FenbeVex.Core.SocialSystem
{
    public interface ISocialInviteRewardModel
    {
        uint MaxInstallsCount { get; }

        uint InstallsCount { get; }

        InviteFriendsRewardConfig Reward { get; }
    }
}
