/*
 * Adds reward entries, each returning its RewardWidget, animates resource rewards and resets; the
 * sprite and message are optional.
 */
using Hollywood.Views.Rewards;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public interface IRewardsWidget
    {
        uint MaxItems { get; set; }
        RewardWidget AddReward(int standardValue, GameResourceConfig config, Sprite sprite = null, string message = "", bool hideMessage = false);
        void AnimateResourceReward();
        void Reset();
    }
}
