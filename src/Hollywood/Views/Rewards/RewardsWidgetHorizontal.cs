/*
 * Horizontal reward row that shows raw values with no plus sign and no messages.
 */
using UnityEngine;

namespace Hollywood.Views.Rewards
{
    public class RewardsWidgetHorizontal : RewardsWidget
    {
        protected override void AddEditorRewards()
        {
            for (int i = 0; i < 2; i++)
            {
                RewardWidget rewardWidget = ResolveRewardWidget();
                rewardWidget.Message = string.Empty;
            }
        }

        /// <summary>
        /// Example: 25 shows "25", and -1 shows "-1" because there is no sentinel here. A reached
        /// cap shows "Max". The message argument is ignored, so messageText is disabled.
        /// </summary>
        protected override RewardWidget CreateRewardFactory(int standardValue, Sprite sprite, string message = "", bool hideMessage = false, bool capReached = false)
        {
            RewardWidget widget = ResolveRewardWidget();

            var valueString = standardValue.ToString();
            if (capReached)
            {
                valueString = "Max";
            }
            widget.SetData(valueString, sprite, RewardWidget.LockState.Unlock, string.Empty);

            return widget;
        }
    }
}
