/*
 * Decides whether a career is held at a gate. The follower count selects the highest threshold
 * reached, and that gate blocks until the story has advanced to the paired episode. The
 * constructor rejects empty or unequal arrays, so any index found is valid for both arrays.
 */
using System;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Game.CareerSystem.Gates
{
    public class CareerGatesModel : ICareerGatesModel
    {
        private readonly CareerGatesConfig config;
        private readonly IStoryQuestsModel storyQuestsModel;

        public CareerGatesModel(CareerGatesConfig config, IStoryQuestsModel storyQuestsModel)
        {
            if (config.MaxFollowers.Length == 0)
            {
                throw new ArgumentException("MaxFollowers should not be empty");
            }

            if (config.StoryEpisode.Length == 0)
            {
                throw new ArgumentException("StoryEpisode should not be empty");
            }

            if (config.MaxFollowers.Length != config.StoryEpisode.Length)
            {
                throw new ArgumentException("Length of MaxFollowers should be equal to length of StoryEpisode");
            }

            this.config = config;
            this.storyQuestsModel = storyQuestsModel;
        }

        public bool IsGateReached(int followers)
        {
            var index = GetGateIndex(followers);
            if (index == -1)
            {
                return false;
            }

            return IsGateReachedByIndex(index);
        }

        /// <summary>
        /// Returns 0 when no follower threshold has been reached.
        /// </summary>
        public int GetEpisodeIndexToUnblock(int followers)
        {
            var index = GetGateIndex(followers);
            if (index == -1)
            {
                return 0;
            }

            return config.StoryEpisode[index];
        }

        /// <summary>
        /// With StoryEpisode[index] = 6, episode ids up to 4 (4 + 1 &lt; 6) still count as gated,
        /// and id 5 does not.
        /// </summary>
        private bool IsGateReachedByIndex(int index)
        {
            var currentFollowers = storyQuestsModel.currentEpisodeId + 1;
            return currentFollowers < config.StoryEpisode[index];
        }

        /// <summary>
        /// Scans from the end and returns the highest index whose threshold is at most followers,
        /// or -1 if there is none. With MaxFollowers [100, 500], 50 gives -1 and 600 gives 1.
        /// </summary>
        public int GetGateIndex(int followers)
        {
            for (var i = config.MaxFollowers.Length - 1; i >= 0; i--)
            {
                if (config.MaxFollowers[i] <= followers)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
