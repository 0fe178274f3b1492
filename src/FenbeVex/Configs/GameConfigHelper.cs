/*
 * Extension methods on GameConfig that convert point totals into levels, and levels back into
 * points, for followers, experience and relationships. Two level models are used. Follower steps
 * are absolute thresholds counted against the current points. Experience and relationship steps
 * are per-level costs that GetLevel subtracts in turn, carrying the remainder forward.
 * GetPointsByLevel is the shared lookup, and the relationship methods pick the romance step array
 * for romance characters.
 */
using FenbeVex.Utilities;

namespace FenbeVex.Configs
{
    public class LevelAndPoints
    {
        public LevelAndPoints(int level, int points)
        {
            this.level = level;
            this.points = points;
        }

        public int level { get; private set; }
        public int points { get; private set; }
    }

    public static class GameConfigHelper
    {
        /// <summary>
        /// Counts every threshold reached, whatever the array order: with steps 100, 300 and 600,
        /// 350 points give level 2. The points are returned unchanged.
        /// </summary>
        public static LevelAndPoints GetFollowerLevel(this GameConfig gameConfig, int currentPoints)
        {
            var level = 0;
            foreach (var step in gameConfig.followerLevelSteps)
            {                
                if (currentPoints >= step)
                {
                    level++;
                }
            }

            return new LevelAndPoints(level, currentPoints);
        }

        public static int GetFollowerLevelCap(this GameConfig gameConfig)
        {
            return gameConfig.followerLevelSteps.Length;
        }

        public static int GetFollowerPointsByLevel(this GameConfig gameConfig, int level)
        {
            return GetPointsByLevel(level, gameConfig.followerLevelSteps);
        }

        public static LevelAndPoints GetExperienceLevel(this GameConfig gameConfig, int currentPoints, int currentLevel)
        {
            return GetLevel(currentPoints, currentLevel, gameConfig.xpLevelSteps);
        }

        public static int GetExperienceForLevel(this GameConfig gameConfig, int level)
        {
            return GetPointsByLevel(level, gameConfig.xpLevelSteps);
        }

        public static LevelAndPoints GetRelationshipLevel(this GameConfig gameConfig, CharacterConfig character, int currentPoints, int currentLevel)
        {
            var levels = character.IsRomanceCharacter ? gameConfig.relationshipLevelStepsRomance : gameConfig.relationshipLevelSteps;
            return GetLevel(currentPoints, currentLevel, levels);
        }

        public static int GetRelationshipPointsForLevel(this GameConfig gameConfig, CharacterConfig character, int level)
        {
            var levels = character.IsRomanceCharacter ? gameConfig.relationshipLevelStepsRomance : gameConfig.relationshipLevelSteps;
            return GetPointsByLevel(level, levels);
        }

        /// <summary>
        /// Takes the first step value that is at least sum. With steps 10, 20 and 40, a sum of 15
        /// gives level 1 and 5 points, which is the distance up to that step. A sum of zero or
        /// less, or a sum above every step, returns level 0 and 0 points.
        /// </summary>
        public static LevelAndPoints GetRelationshipLevelAndPointsForSum(this GameConfig gameConfig, CharacterConfig character, int sum)
        {
            var points = 0;
            var level = 0;

            if (sum > 0)
            {
                var levels = character.IsRomanceCharacter ? gameConfig.relationshipLevelStepsRomance : gameConfig.relationshipLevelSteps;
                for (var i = 0; i < levels.Length; i++)
                {
                    var difference = levels[i] - sum;
                    if (difference >= 0)
                    {
                        level = i;
                        points = difference;
                        break;
                    }
                }
            }

            return new LevelAndPoints(level, points);
        }

        public static int GetRelationshipLevelCap(this GameConfig gameConfig, CharacterConfig character)
        {
            return character.IsRomanceCharacter ? gameConfig.relationshipLevelCapRomance : gameConfig.relationshipLevelCap;
        }

        public static int GetExperienceLevelCap(this GameConfig gameConfig)
        {
            return gameConfig.experienceLevelCap;
        }

        /// <summary>
        /// Starts at currentLevel and pays each level's cost in turn. With steps 10, 20 and 40,
        /// level 0 and 35 points pass levels 0 and 1, leaving level 2 with 5 points. No level cap
        /// is applied here.
        /// </summary>
        private static LevelAndPoints GetLevel(int currentPoints, int currentLevel, int[] data)
        {
            var max = GetPointsByLevel(currentLevel, data);

            var level = currentLevel;
            while (currentPoints >= max)
            {
                level++;
                currentPoints = currentPoints - max;
                max = GetPointsByLevel(level, data);
            }

            return new LevelAndPoints(level, currentPoints);
        }

        private static int GetPointsByLevel(int level, int[] data)
        {
            // A missing or empty array, or a negative level, costs 0 points.
            if (data == null || data.Length == 0 || level < 0)
            {
                return 0;
            }

            // Levels past the end reuse the last entry, so with steps 10, 20 and 40, level 5 costs
            // 40.
            return level <= data.Length - 1 ? data[level] : data.Last();
        }
    }
}
