/*
 * Holds the top-level career settings: one specialization config per career, the freelance
 * cooldown, the resources charged when a job starts or is delivered, the cash paid on delivery,
 * the gate and tier tables, tutorial popup assets and one state-machine graph per job kind.
 */
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Configs;

using FenbeVex.Core.UI;

using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine;

using NodeCanvas.StateMachines;

using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerConfig : FenbeVex.Core.Utilities.Bridge.LanveTor
    {
        /// <summary>
        /// Each specialization carries its own job lists, and freelance offers are picked from its
        /// FreelanceJobs by CareerFreelanceConfigsModel.
        /// </summary>
        public CareerSpecializationConfig Journalism;
        public CareerSpecializationConfig Photography;
        public CareerSpecializationConfig Fashion;

        [Tooltip("time between the last freelance job has been completed and a new one will be generated")]
        public int FreelanceJobCooldownTime;

        public LocationConfig officeLocation;

        [Header("Cash & Diamonds Bonus")]
        public GameResourceConfig CashConfig;
        public GameResourceConfig DiamondsConfig;

        [Header("Start Job Resources")]
        public GameResourceConfig StartRegularJobCost;
        public GameResourceConfig StartFreelanceJobCost;
        public GameResourceConfig StartTrainingJobCost;

        [Header("Deliver Job Resources")]
        public GameResourceConfig DeliverRegularJobCost;
        public GameResourceConfig DeliverFreelanceJobCost;

        [Header("Deliver Job Reward")]
        public GameResourceConfig DeliverJobCashReward;

        /// <summary>
        /// Gates and Tiers are parallel-array tables; CareerGatesModel and CareerTiersModel throw
        /// when they are constructed if either array is empty or the two lengths differ.
        /// </summary>
        [Header("Gates")]
        public CareerGatesConfig Gates;
        public CareerTiersConfig Tiers;

        [Header("Tutorial Popup Sprites")]
        public StandardPopUp TutorialPopup;
        public Sprite TutorialPopupSprite1;
        public Sprite TutorialPopupSprite2;

        [Header("FSM")]
        public FSM regularFSM;
        public FSM freelanceFSM;
		public FSM trainingFSM;

		[Header("Navigation")]
		public LocationConfig OfficeLocation;
    }
}
