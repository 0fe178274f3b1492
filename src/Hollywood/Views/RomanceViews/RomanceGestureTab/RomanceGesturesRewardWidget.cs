/*
 * Declares a RewardWidget subclass for gesture rewards that adds nothing beyond an empty
 * constructor.
 */
using UnityEngine;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab
{
    using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
    using Rewards;

    public class RomanceGesturesRewardWidget : RewardWidget
    {
        public RomanceGesturesRewardWidget()
        {
        }
    }
}
