/*
 * Maps the current follower count to a job tier through parallel arrays. Followers are read
 * through the delegate on each GetTier call, and the constructor checks guarantee a valid index.
 */
using System;

namespace FenbeVex.Game.CareerSystem.Gates
{
    public class CareerTiersModel : ICareerTiersModel
    {
        private readonly CareerTiersConfig config;
        private readonly Func<int> getFollowers;

        public CareerTiersModel(CareerTiersConfig config, Func<int> getFollowers)
        {
            if (config.MaxFollowers.Length == 0)
            {
                throw new ArgumentException("FollowersMax should not be empty");
            }

            if (config.JobTier.Length == 0)
            {
                throw new ArgumentException("JobTier should not be empty");
            }

            if (config.MaxFollowers.Length != config.JobTier.Length)
            {
                throw new ArgumentException("Length of FollowersMax should be equal to length of JobTier");
            }

            this.config = config;
            this.getFollowers = getFollowers;
        }

        public int GetTier()
        {
            return config.JobTier[FindCurrentMilestoneIndex(getFollowers())];
        }

        /// <summary>
        /// Returns the first index, excluding the last, whose limit is at least followers, and
        /// otherwise the last index. With MaxFollowers [100, 500, 1000], 300 gives 1 and 2000 gives
        /// 2; the last limit is never compared.
        /// </summary>
        private int FindCurrentMilestoneIndex(int followers)
        {
            var result = config.MaxFollowers.Length - 1;
            for (int i = 0; i < result; ++i)
            {
                if (config.MaxFollowers[i] >= followers)
                {
                    return i;
                }
            }

            return result;
        }
    }
}
