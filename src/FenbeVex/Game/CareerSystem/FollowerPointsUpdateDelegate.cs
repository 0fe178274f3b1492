/*
 * Handles adding follower points. For FollowerPoints configs it adds the points and derives the
 * matching career level from GameConfigHelper. When the level changes, it stores the level config
 * and amount on resModel, updates the new-feature quest, tracks the level-up and returns one level
 * transaction. The points and level fields are set on each call and then read by CheckForLevelup.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.CareerSystem
{
	public class FollowerPointsUpdateDelegate : Injectable
	{
		[Inject] private IGameResourceModel resModel;
		[Inject] private GameConfig gameConfig;
		[Inject] private ICareerModel careerModel;
		[Inject] private CareerTrackingHelper tracking;

		private GameResourceConfig points;
		private GameResourceConfig level;

		public BaseGameTransaction[] AddFollowerValueHandler(GameResourceConfig config, int value)
		{
		    if (config.type != GameResourceType.FollowerPoints)
		        return new BaseGameTransaction[0];

            // These fields must be set before CheckForLevelup, which reads both.
            points = config;
            level = careerModel.GetLevelConfig(config);
            var amount = CheckForLevelup(value);
		    if (amount <= 0)
		        return new BaseGameTransaction[0];

            resModel.CareerLeveledUpConfig = level.id;
            resModel.CareerLeveledUpAmount = amount;
            this.Resolve<IQuestUtilities>().UpdateNewFeatureQuest();
            tracking.TrackLevelUp(level, resModel.GetCurrentValue(level.id));
            return new[] {new GameResourceTransaction(level, amount)};
		}

		private int CheckForLevelup(int value)
		{
			var leveledUpAmount = 0;
			var oldPointsAmount = resModel.GetCurrentValue(points.id);
			var oldLevel = resModel.GetCurrentValue(level.id);
			// At or above the cap, points still accumulate but the level is frozen and 0 is
			// returned.
			if (oldLevel >= GameConfigHelper.GetFollowerLevelCap(gameConfig))
			{
				resModel.AddValue(points.id, value);
				return leveledUpAmount;
			}

			var newPoints = oldPointsAmount + value;
			var resultLeveLUp = GameConfigHelper.GetFollowerLevel(gameConfig, newPoints);
			var newLevel = resultLeveLUp.level;
			// For example, from level 3 with points that map to level 5, the level is set to 5 and
			// 2 is returned. A lower result is also written, but its negative amount makes the
			// caller return an empty array.
			if (newLevel != oldLevel)
			{
				resModel.SetValue(level.id, newLevel);
				leveledUpAmount = newLevel - oldLevel;
			}
			resModel.AddValue(points.id, value);
			return leveledUpAmount;
		}
	}
}
