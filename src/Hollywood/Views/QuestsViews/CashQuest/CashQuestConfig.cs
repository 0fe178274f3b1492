/*
 * Serializable settings for each pin: its reward type, tap count, cooldown length, reward resource
 * and the random amount range for the final tap. CashQuestConfig holds the array that CashPinGroup
 * reads.
 */
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    [System.Serializable]
    public class CashQuestPinConfig
    {
        /// <summary>
        /// Must be unique across PinConfigs, since CashPinGroup uses it as a dictionary key.
        /// </summary>
        public CashQuestRewardType RewardType;
        public int MaxTaps;
        public int CooldownInSeconds;
        public GameResourceConfig Reward;
        public int MinRewardAmount;
        public int MaxRewardAmount;
    }

    [System.Serializable]
    public class CashQuestConfig
    {
        public CashQuestPinConfig[] PinConfigs;
    }
}
