/*
 * Describes one career job: its kind and career, texts, cost and rewards, waiting cost and
 * duration, quest details, tier, expiry and unlock level, and the state-machine graph that
 * CareerJobModel instantiates for each running job. Location and InFrontOfHouse forward to the
 * quest fields.
 */
using Assets.FenbeVex.Game.NavigationSystem;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using NodeCanvas.StateMachines;
using Newtonsoft.Json;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerJobConfig : LanveTor, INavigatable
    {
        [JsonIgnore] // prevent circular reference
        public FSM Graph;

        public CareerJobType JobType;
        public CareerType CareerType;
        public LocalizedString Title;
        public LocalizedString Description;
        public GameResourceTransaction Cost;
        public GameResourceTransaction[] Rewards;

        public GameResourceTransaction WaitingCost;
        /// <summary>
        /// Compared against ITimeProvider timestamps in CareerPromoteJobCommand, where Wait cannot
        /// be left until the state's start time plus this value is reached.
        /// </summary>
        public int WaitingDuration;

        public string QuestMandatoryTaskDescription;

        public string QuestPreparationTaskDescription;

        /// <summary>
        /// Matched against CareerTiersModel.GetTier when freelance candidates are picked.
        /// </summary>
        public uint JobTier;

        // string id of the Config
        public string Id
        {
            // This value is saved as CareerJobData.ConfigId and is prefixed with Job__ to name the
            // job's state machine.
            get { return name; }
        }

        public LocationConfig Location
        {
            get { return QuestLocation; }
        }

        public HouseConfig InFrontOfHouse
        {
            get{ return QuestInFrontOfHouse; }
        }

        public int QuestEnergy;

        // how much does it take to complete
        public int QuestTime;

        public LocationConfig QuestLocation;
        public HouseConfig QuestInFrontOfHouse;

        public int ExpireDuration;

        public int UnlockLevel;
    }
}
