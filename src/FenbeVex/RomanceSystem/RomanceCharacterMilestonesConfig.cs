/*
 * Holds the per-milestone tuning data for a romance character: an array of serializable milestone
 * entries on a LanveTor-derived holder. Conditions in this namespace reach entries through the
 * model's GetMilestoneConfig, using a character id and a milestone level. They read the progress
 * gate, the dialog option gate, the hourly breakup increment and the breakup limit.
 */
using System;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.RomanceSystem
{
    public class RomanceCharacterMilestonesConfig : LanveTor
    {
        public RomanceCharacterMilestoneConfig[] characterMilestonesConfig;
    }

    [System.Serializable]
    public class RomanceCharacterMilestoneConfig
    {
        public string title;
        public string description;
        public int pointsNeeded;
        public RomanceMajorMilestone majorMilestone;

        /// <summary>
        /// Fraction of date progress required while in the Gate state. A value of 0 turns the
        /// progress check off.
        /// </summary>
        [Range(0, 1)]
        public float percentageGate;

        /// <summary>
        /// The inspector restricts this value to the range 0 to 1.
        /// </summary>
        [Range(0, 1)]
        public float chanceOfCatchingCheating;
        public bool isCheating;

        /// <summary>
        /// A value of None turns the dialog option gate off.
        /// </summary>
        public RomanceDialogOption dialogOptionGate;

        public RomanceDialogOption unlockDialogOption;

        public Sprite sprite;

        public GameResourceTransaction[] resourceRewardTransactions;

        [Header("Errand System")]
        public bool unlockErrand;
        public int errandCooldown;

        [Header("Conversations")]
        public Conversation endDateComplete;
        public Conversation endDateFail;

        /// <summary>
        /// Breakup point amounts. The hourly increment is added once per full hour after a date is
        /// triggered, and the total is compared strictly against breakupPointsLimit. With the
        /// defaults, 400 points need 161 hours at 10 each to exceed 2000.
        /// </summary>
        [Header("Breakup Points")]
        public int initialBreakupPoints = 400;
        public int breakupPointsWhenPlayerTriggersBreakup = 100;
        public int breakupPointsEveryHour = 10;
        public int breakupPointsWhenPlayerRefusesDateInvitation = 75;
        public int breakupPointsWhenPlayerFailsToShowUpForDate = 100;
        public int breakupPointsWhenPlayerCheating = 1500;
        public int breakupPointsWhenPlayerFailsToFinishDate = 100;
        public int breakupPointsReductionForDate = 500;
        public int breakupPointsLimit = 2000;
    }
}
