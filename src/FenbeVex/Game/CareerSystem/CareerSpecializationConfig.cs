/*
 * Per-career data: the type and display name, icons, follower and level resources, the regular,
 * training and freelance job lists, a tutorial job, milestone sprites and a spawn time setting for
 * trainings.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Localization;
using FenbeVex.QuestEngine;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerSpecializationConfig : LanveTor
    {
        [Header("General")]
        public CareerType Type;
        public LocalizedString CareerName;

        [Header("InGame Icon")]
        public Sprite CareerIconSprite;
        public Sprite CareerTooltipIcon;

        [Header("Icons for JobsView")]
        public Sprite CareerJobsViewIcon;
        public Sprite JobTabIconSprite;
        public Sprite JobTabSelectedIconSprite;
        public Sprite TrainingTabIconSprite;
        public Sprite TrainingTabSelectedIconSprite;

        [Header("Followers")]
        public GameResourceConfig FollowersResourceConfig;
        public GameResourceConfig LevelResourceConfig;

        [Header("Jobs")]
        public CareerJobConfig[] RegularJobs;
        public CareerJobConfig[] TrainingJobs;
        /// <summary>
        /// Scanned in order by CareerFreelanceConfigsModel, which keeps this order in its candidate
        /// list.
        /// </summary>
        public CareerJobConfig[] FreelanceJobs;

        [Header("Tutorial")]
        public CareerJobConfig TutorialJob;

        public Sprite[] MilestoneSprites;

        [Header("Trainings Spawn time")]
        public int TimeWorthInJobsBeforeSpawn = 12 * 60 * 60; // 12 hours
    }
}
