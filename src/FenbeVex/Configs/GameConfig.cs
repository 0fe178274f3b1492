/*
 * Holds the game's tuning data as one serialized object, along with the small serializable types
 * nested in it, and answers three lookups from that data: the reward modifier for a quest type,
 * the price of skipping a quest timer, and the dialog offset for a scene. The Header, Range,
 * Tooltip and HideInInspector attributes only shape how fields appear in the Unity inspector, and
 * Range limits the inspector slider without clamping values set from code. GameConfigHelper reads
 * the level step arrays declared here, and GlobalConfig.Init writes inviteFriendsRewardConfigs
 * after loading this asset.
 */
using Hollywood.Configs;
using Hollywood.Views.QuestsViews.CashQuest;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.QuestSystem;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.RelationshipSystem;
using FenbeVex.RewadsSystem;
using FenbeVex.SceneSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using System;
using UnityEngine;

namespace FenbeVex.Configs
{
    public class GameConfig : LanveTor, IDialogOffsetsModel
    {
        [Header("Player")]
        public HouseConfig playerHouse;

        [Header("Experience, Romance and Relationship")]
        public RomanticAppointmentSlotsConfig romanticAppointmentSlotsConfig;
        public RomanticAppointmentTime[] romanticAppointmentTimes;
        /// <summary>
        /// Each entry is the number of points needed to leave that level, and
        /// GameConfigHelper.GetLevel spends them one by one; levels past the end of the array reuse
        /// the last entry.
        /// </summary>
        public int[] xpLevelSteps;
        public int[] relationshipLevelSteps;
        /// <summary>
        /// Used instead of relationshipLevelSteps whenever the character's IsRomanceCharacter flag
        /// is set.
        /// </summary>
        public int[] relationshipLevelStepsRomance;

        [Header("Career")]
        public CareerConfig careerConfig;
        /// <summary>
        /// These are absolute thresholds, not per-level costs: the follower level is how many of
        /// them the current points reach, and the array length is the follower level cap.
        /// </summary>
        public int[] followerLevelSteps;
        public CareerLevelUpReward[] careerLevelupRewards;

        [Header("Tasks")]
        public GameResourceConfig[] rewardsPerTap;
        public GameResourceConfig[] rewardsPerBonusTap;        
        public int taskCompletionCashRewardModifier;
        public int taskDesperateCompletionCashRewardModifier;
        public int taskBonusCompletionCashRewardModifier;
        public int taskCompletionXpRewardModifier;
        public int taskDesperateCompletionXpRewardModifier;
        public int taskBonusCompletionXpRewardModifier;
        [HideInInspector]
        public int taskTapRewardRandomAdjustment;
        [HideInInspector]
        public int taskCompleteRewardRandomAdjustment;

        public QuestConfig decoTuotialQuest;
        public int[] maxEnergy;
        public LevelMultiplierRange[] levelMutipliers;

        public XPLevelUpReward[] xpLevelUpRewards;
        public PlayerImageLevelUpReward[] playerImageLevelUpRewards;

        public QuestRewadModifier storyQuestRewardModifier;
        public QuestRewadModifier grindQuestRewardModifier;
        public QuestRewadModifier repeatalbeQuestRewardModifier;
        public QuestRewadModifier newFeaturesQuestRewardModifier;
        public float questCompletionRewardBonus;
        [Range(0, 1f)]
        public float questCompletionBaseLevel;
        public bool forceDialogsToPhoneType;
        public string[] furnitureCategories;
        [Range(0, 1f)]
        public float questCompleteRandomEnergyProbability;
        public int questCompleteRandomEnergyBonus;
        /// <summary>
        /// GetTimeSkipPrice compares each entry's time against whole minutes left; the last entry
        /// prices any wait that no entry covers.
        /// </summary>
        public QuestTimerSkipCost[] questTimeSkipCost;
        public CameraConfig camera;

        [Header("Not Categorized Rest")]
        public bool debugMode = true;
        [Range(0, 10f)]
        public int desperatePinsValue = 2;
        public TappableQuestsConfig tappableConfig;
        public GrindQuestConfig grindQuestConfig;
        public CashQuestConfig cashQuestConfig;
        public LocalNotificationsConfig localNotificationConfig;
        public GameCanterWarningConfig gameCenterWarning;
        public DialogButtonCharacterOffset[] dialogButtonOffset;
        public int energyInterval = 20;
        public float phoneRingTimeoutSec = 3f;

        [Header("UI")]
        public Material blueMaterial;

        [Header("Coop Quests")]
        public CoopQuestsConfig coopQuests;

        public InviteFriendsRewardConfig[] inviteFriendsRewardConfigs;
        public Color rewardsWidgetBonusColor;

        [Header("Gifting")]
        public GameResourceTransaction giftTransaction;
        public int giftingCooldownHours;

        public GameResourceTransaction[] firstTimeFBLoginReward;
        public GameResourceTransaction[] friendInviteReward;

        public BazierAnimationConfig rewardsFlyAnimation;

        [Header("DropItems")]
        [Tooltip("the time in [sec] how long the drop items stay on the ground until they fly up to the bars. you can specify the min and max and the game chooses a random value between. to avoid that all drops fly out at the same time")]
        public Vector2 dropItemGroundTime = new Vector2(3, 6);
        public int dropItemClickReductionTime = 5;
        [Tooltip("an offset how faw away from the header particle effect the amount text should be shown")]
        public Vector3 dropItemHeaderTextOffset = new Vector3(50, 0, 0);
        [Tooltip("an offset how faw away from the drop collect particle effect the amount text should be shown")]
        public Vector3 dropItemTextOffset = new Vector3(50, 0, 0);

        /// <summary>
        /// Starts as a three-element array; an asset keeps whatever length was serialized into it.
        /// </summary>
        public RomanticAppointmentReward[] romanticAppointmentRewards = new RomanticAppointmentReward[3];

        /// <summary>
        /// GetExperienceLevelCap returns experienceLevelCap, and GetRelationshipLevelCap chooses
        /// between the two relationship caps by the romance flag; none of them limits GetLevel.
        /// </summary>
        public int experienceLevelCap = 10;
        public int relationshipLevelCap = 10;
        public int relationshipLevelCapRomance = 20;
        public int romanceLevelCap = 7;
        public int taskClickAmount = 5;        

        /// <summary>
        /// Maps the four handled quest types to their modifier fields. Any other QuestTypeEnum
        /// value falls through the switch and reaches the throw, so a new quest type needs its own
        /// case here.
        /// </summary>
        public QuestRewadModifier GetRewardModifier(QuestTypeEnum type)
        {
            switch (type)
            {
                case QuestTypeEnum.Grind:
                    return grindQuestRewardModifier;
                case QuestTypeEnum.NewFeature:
                    return newFeaturesQuestRewardModifier;
                case QuestTypeEnum.Story:
                    return storyQuestRewardModifier;
                case QuestTypeEnum.Repeatable:
                    return repeatalbeQuestRewardModifier;
            }

            throw new Exception("Quest type not supported " + type);
        }

        public int GetTimeSkipPrice(int secondsLeft)
        {
            // Integer division truncates, so 150 seconds become 2 minutes and 59 seconds become 0.
            var minutesLeft = secondsLeft / 60;
            // Looks for an entry whose time is greater than the minutes left. With times 5, 30 and
            // 60 and 2 minutes left, the entry for 5 matches first; with 90 minutes left nothing
            // matches, so the cost of the last entry, 60, is charged.
            var reward = questTimeSkipCost.Find(x => minutesLeft < x.time);
            return reward != null ? reward.cost : questTimeSkipCost.Last().cost;
        }

        public Vector2 GetDialogPosition(SceneType sceneType)
        {
            // Takes the offset entry whose sceneType equals the requested scene; its offsetX and
            // offsetY become the x and y of the result.
            var buttonOffset = dialogButtonOffset.Find(x => x.sceneType == sceneType);
            return new Vector2(buttonOffset.offsetX, buttonOffset.offsetY);
        }
    }

    /// <summary>
    /// Takes its bounds from Utilities.Range; min is the first level of the range, where each
    /// multiplier equals its modifier raised to the power one.
    /// </summary>
    [Serializable]
    public class LevelMultiplierRange: Utilities.Range
    {        
        public LevelMultiplier value;                                       

        public float RewardMultiplierForLevel(int level)
        {
            // Compounds once per level counted from min. With min 5 and rewardModifier 1.1, level
            // 7 gives 1.1 to the power 3, about 1.331. Level min minus 1 gives exponent zero and a
            // result of 1.
            return (float)System.Math.Pow(value.rewardModifier, level - min + 1);
        }

        public float EnergyMultiplierForLevel(int level)
        {
            // Same compounding as RewardMultiplierForLevel, with energyRewardModifier as the base.
            return (float)System.Math.Pow(value.energyRewardModifier, level - min + 1);
        }
    }

    [Serializable]
    public class LevelMultiplier
    {
        public float energyRewardModifier;
        public float rewardModifier;
    }    

    [Serializable]
    public class QuestTimerSkipCost
    {
        public int time;
        public int cost;
    }

    /// <summary>
    /// Separate cash, XP and relationship factors for a full completion and for a failure;
    /// GetRewardModifier picks one instance per quest type.
    /// </summary>
    [Serializable]
    public class QuestRewadModifier
    {
        public float fullCompletionCashModifier;
        public float fullCompletionXPModifier;
        public float fullCompletionRelationshipModifier;

        public float failedCashModifier;
        public float failedXPModifier;
        public float failedRelationshipModifier;
    }

    [Serializable]
    public class CameraConfig
    {
        /// <summary>
        /// These Range bounds only limit the inspector sliders for zoom size and Y position.
        /// </summary>
        [Range(100, 500)]
        public float cameraZoomSize = 270;

        [Range(-684, 184)]
        public float cameraZoomYPosition = -384;

        public float cameraMinDistanceForPanningIPad = 100;
        public float cameraMinDistanceForPanningIPhone = 200;

        public float cameraSwipeSpeed = 15;

        public float cameraPanSpeed = 525;
        public float cameraMaxPanTime = 3;
    }

    [Serializable]
    public class GameCanterWarningConfig
    {
        [Header("Show if passed checkpoint")]
        public string checkpoint;
    }

    /// <summary>
    /// GetDialogPosition selects the entry whose sceneType matches the scene it is asked about.
    /// </summary>
    [Serializable]
    public class DialogButtonCharacterOffset
    {
        public SceneType sceneType;
        public float offsetX;
        public float offsetY;
    }

    [Serializable]
    public class CoopQuestsConfig
    {
        public float[] additionalPlayersBonusReward;
        public float friendBonusReward;
        public int friendCooldownHours;

    }
}
