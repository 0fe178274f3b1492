namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Format strings; the argument order matches each summary.
    /// </summary>
    internal static class CareerConst
    {
        /// <summary>{Episode}-{Career}</summary>
        public const string GATE_CHECKPOINT = "career_gate_{0}_{1}";

        /// <summary>{CareerTypeName},{FollowerLevel}</summary>
        public const string CAREER_LEVEL_NAME = "career.{0}.followerlevel.{1}";
    }

    /// <summary>
    /// Represents the different states a job can be in
    /// </summary>
    public enum CareerJobState
    {
        /// <summary>New job, not yet started by user</summary>
        New,

        /// <summary>Active job with all details set, awaiting user to visit Location</summary>
        Location,

        /// <summary>The state of telling a ficticious story</summary>
        Dialog,

        /// <summary>Execute & collect data</summary>
        Pins,

        /// <summary>Equip gear (clothes, makeup & cameras) to allow for better results</summary>
        Gear,

        /// <summary>Awaiting reward to be claimed</summary>
        Wait,

        /// <summary>Job allows for a reward based on pins data and player performance</summary>
        Reward,

        /// <summary>The state of granting a reward percentage (in cash) to selected friend</summary>
        PercentReward,

        /// <summary>Finished and rewarded, will no longer show up in the UI</summary>
        Complete
    }

    /// <summary>
    /// Denotes the different job types a career can offer
    /// </summary>
    public enum CareerJobType
    {
        /// <summary>
        /// Jobs that grant the player XP and require GearPoints to unlock
        /// </summary>
        Regular,

        /// <summary>
        /// Jobs that unlock a certain Pin, require no GearPoints, but stay on Followers
        /// Equip the Gear from the last job that offers it
        /// </summary>
        Training,

        /// <summary>
        /// Jobs that do not require gear to select, that don't offer XP
        /// </summary>
        Freelance
    }

    /// <summary>
    /// Denotes the different career options a user can choose
    /// </summary>
    public enum CareerType
    {
        /// <summary>
        /// Names may appear in CAREER_LEVEL_NAME keys, so renaming can break them.
        /// </summary>
        Journalism,
        Photography,
        Fashion
    }
}
