using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Career facade combining configs, jobs, bonuses and gates; check Ready before use.
    /// </summary>
    public interface ICareerModel : Injectable, IModel, ICareerJobsNotifier, ICareerJobsInfo
    {
        /// <summary>
        /// False until the career data is loaded.
        /// </summary>
        bool Ready { get; }
        /// <summary>Returns the CareerConfig singleton from the Managers object</summary>
        /// <returns>CareerConfig singleton</returns>
        CareerConfig GetCareerConfig();

        /// <summary>Returns the config object for a specific career type</summary>
        /// <param name="type">Specific career type configuration to retrieve</param>
        /// <returns><see cref="CareerSpecializationConfig"/> for the specific <see cref="type"/></returns>
        CareerSpecializationConfig GetConfig(CareerType type);

        /// <summary>Returns the config object for a specific career type</summary>
        /// <param name="pointsConfig">Career designated points GameResourceConfig</param>
        /// <returns><see cref="CareerSpecializationConfig"/> for the type represented by the provided points config</returns>
        CareerSpecializationConfig GetConfig(GameResourceConfig pointsConfig);

        /// <summary>
        /// Provides the level GameResourceConfig from the Points GameResourceConfig
        /// </summary>
        /// <returns>The GameResourceConfig with all IncreaseOnLevels</returns>
        /// <param name="pointsConfig">The Points GameResourceConfig</param>
        GameResourceConfig GetLevelConfig(GameResourceConfig pointsConfig);

        /// <summary>
        /// Returns all configurations for a type of career
        /// </summary>
        /// <returns>Career-specific configurations</returns>
        CareerPinConfigsCollection GetPinConfigs(CareerType type);

        /// <summary>
        /// Provides an array of jobs for a specified type and jobtype, that haven't been started yet
        /// </summary>
        /// <param name="type">Career type</param>
        /// <param name="jobType">Career job type</param>
        /// <returns>New jobs</returns>
        CareerJobModel[] GetNewJobs(CareerType type, CareerJobType jobType);

        /// <summary>
        /// Provides an array of active jobs for a specified type and jobtype
        /// </summary>
        /// <param name="type">Career type</param>
        /// <param name="jobType">Job type</param>
        /// <returns>Active jobs</returns>
        CareerJobModel[] GetActiveJobs(CareerType type, CareerJobType jobType);

        /// <summary>
        /// Provides the percentage bonus currently owned
        /// </summary>
        /// <returns>Percentage integer</returns>
        /// <param name="type">Career type</param>
        int GetFollowersBonus(CareerType type);

        /// <summary>
        /// Provides the percentage bonus currently owned
        /// </summary>
        /// <returns>Percentage integer</returns>
        /// <param name="type">Career type</param>
        int GetCashBonus(CareerType type);

        /// <summary>
        /// Provides the currently achieved followers level of a given career type
        /// </summary>
        /// <returns>The followers level.</returns>
        /// <param name="type">Career type</param>
        int GetFollowerLevel(CareerType type);

        /// <summary>
        /// Provides the raw amount of followers a career type has
        /// </summary>
        /// <returns>The follower points.</returns>
        /// <param name="type">Career type</param>
        int GetFollowerPoints(CareerType type);

        /// <summary>
        /// Provides the cash reward for a given career job, including all percentages and bonares
        /// </summary>
        /// <returns>Cash amount to be rewarded</returns>
        /// <param name="job">Job.</param>
        int GetCashReward(CareerJobModel job);

        /// <summary>Discovers if a gate has been opened yet</summary>
        /// <returns><c>true</c>, if gate was reached, <c>false</c> otherwise.</returns>
        /// <param name="type">Career type</param>
        bool IsGateReached(CareerType type);

        /// <summary>
        /// Discover the index of the next achievable, not complete nor locked, current Gate, for the specified type
        /// </summary>
        /// <returns>The gate index.</returns>
        /// <param name="type">Career type.</param>
        int GetGateIndex(CareerType type);

        /// <summary>
        /// Discover what mission index we need to complete before we unlock the next Gate
        /// </summary>
        /// <returns>The episode index to unblock gate.</returns>
        /// <param name="type">Career type.</param>
        int GetEpisodeIndexToUnblockGate(CareerType type);

        /// <summary>
        /// Active jobs across all types and job types.
        /// </summary>
        List<CareerJobModel> GetAllActiveJobs();
        /// <summary>
        /// Excludes Training jobs.
        /// </summary>
        List<CareerJobModel> GetRegularAndFreelanceJobs();

        /// <summary>
        /// True when any Training job is active.
        /// </summary>
        bool HasActiveTraining();
    }
}
