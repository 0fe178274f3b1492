/*
 * Holds one character's relationship display data: localized texts, current level, progress values
 * against the previous and next level thresholds, a cap flag, its config and rewards.
 */
using Hollywood.Views.Rewards;
using FenbeVex.Configs;
using System.Collections.Generic;

namespace FenbeVex.Game.RelationshipSystem
{
    public class RelationshipCharacter
    {
        public string LocalizedName;
        public string LocalizedAboutText;
        public int Level;
        public int CurrentProgress;
        public int NextLevelProgress;
        public int PreviousLevelProgress;
        public bool IsLevelCapReached;
        public CharacterConfig Config;
        public IEnumerable<RewardWidgetData> Rewards;
    }
}
