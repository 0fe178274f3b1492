/*
 * Builds the view data for one character's relationship card: localized name and status text,
 * level, point progress against level thresholds, whether the level cap is reached, and a flat
 * list of reward rows. ToRelationshipCharacter reads the character's level and point totals from
 * the injected resource utilities and the global model, and asks GameConfigHelper for thresholds,
 * the current level and the cap. It then passes a reward popup model to GetLevelUpRewards, which
 * turns it into RewardWidgetData entries. Nothing is cached between calls, so each call reflects
 * the resource values at that moment.
 */
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Models;
using Hollywood.Views.Relationship;
using Hollywood.Views.Rewards;
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.Game.RelationshipSystem
{
    public class RelationshipHelper : IRelationshipHelper
    {
        /// <summary>
        /// The injected fields are filled by the IoC container and must be set before
        /// ToRelationshipCharacter runs, since that method reads most of them directly.
        /// </summary>
        [Inject]
        private Config config;

        [Inject]
        private GlobalModel globalModel;

        [Inject]
        private FenbeVex.UserResourceEngine.Utils.IResourceUtils resourceUtils;

        [Inject]
        private ILocalizationManager localization;

        [Inject]
        private GameConfig gameConfig;

        [Inject]
        private IGameResourceCollection gameResources;

        public RelationshipHelper()
        {
        }

        public RelationshipCharacterViewData ToRelationshipCharacter(CharacterConfig characterConfig)
        {
            GameResourceModel resourceModel = globalModel.gameResources;
            FenbeVex.UserSystem.UserDataModel userDataStore = globalModel.user;

            // The level comes from the character's level resource; it seeds both reward models and
            // is also given to GetRelationshipLevel below with the point total.
            int relationshipLevel = resourceUtils.GetValue(characterConfig.relationShipLevel);

            FenbeVex.Game.Characters.CharacterStateWithMsg state = userDataStore.GetCharacterState(characterConfig.id);
            // A state message, when set, replaces the character's default description; either way
            // the text is a localization key that is translated here.
            string message = !string.IsNullOrEmpty(state.message)
                ? localization[state.message]
                : localization[characterConfig.description];

            // The point total is the current value of the character's points resource in the
            // global game resource model.
            int totalRelationshipPoints = resourceModel.GetCurrentValue(characterConfig.relationShipPoints.id);

            int level = 0;
            int progressAboveRequired;
            int pointsRequiredOnCurrentLevel;
            int pointsRequiredForNextLevel;
            // CalculateLevelUp fills three outputs from the character config and a level of 0;
            // only pointsRequiredOnCurrentLevel is read afterwards, as the level argument for both
            // threshold lookups.
            resourceUtils.CalculateLevelUp(characterConfig, level, out progressAboveRequired,
                out pointsRequiredOnCurrentLevel, out pointsRequiredForNextLevel);

            int nextLevelProgress =
                GameConfigHelper.GetRelationshipPointsForLevel(config.Game, characterConfig,
                    pointsRequiredOnCurrentLevel);
            // At zero there is no lower step to look up, so the previous threshold is 0; otherwise
            // it is the threshold one step below, e.g. 3 looks up the points for 2.
            int prevLevelProgress = pointsRequiredOnCurrentLevel != 0
                ? GameConfigHelper.GetRelationshipPointsForLevel(config.Game, characterConfig,
                    pointsRequiredOnCurrentLevel - 1)
                : 0;
            // Two reward models are built with offsets 1 and -1 on the current level, each
            // injected before Init as TryToShowLevelUpPopup does for the same model type; the one
            // built with -1 is what feeds the reward list below.
            NewRelationshipLevelPopupModel nextLevelRewards = new NewRelationshipLevelPopupModel();
            nextLevelRewards.Inject();
            nextLevelRewards.Init(characterConfig, relationshipLevel, 1);
            NewRelationshipLevelPopupModel currentLevelRewards = new NewRelationshipLevelPopupModel();
            currentLevelRewards.Inject();
            currentLevelRewards.Init(characterConfig, relationshipLevel, -1);


            // GetRelationshipLevel turns the point total and the stored level into the level and
            // in-level points shown on the card.
            LevelAndPoints levelAndPoints = GameConfigHelper.GetRelationshipLevel(config.Game, characterConfig,
                totalRelationshipPoints, relationshipLevel);

            RelationshipCharacterViewData relationshipCharacter = new RelationshipCharacterViewData();
            relationshipCharacter.characterName = localization[characterConfig.characterName];
            relationshipCharacter.characterDescription = message;
            relationshipCharacter.Level = levelAndPoints.level;
            relationshipCharacter.CurrentProgress = levelAndPoints.points;
            relationshipCharacter.PreviousLevelProgress = prevLevelProgress;
            // The cap check reads gameConfig, while the threshold lookups above read config.Game.
            relationshipCharacter.IsLevelCapReached = levelAndPoints.level >=
                                                      GameConfigHelper.GetRelationshipLevelCap(gameConfig,
                                                          characterConfig);
            relationshipCharacter.NextLevelProgress = nextLevelProgress;
            relationshipCharacter.Config = characterConfig;
            relationshipCharacter.nextLevelRewards = GetLevelUpRewards(currentLevelRewards, characterConfig , relationshipLevel);
            return relationshipCharacter;
        }

        /// <summary>
        /// Flattens a reward model into display rows in a fixed order: resource rewards, unlocked
        /// locations, then one row per unlocked furniture item and one per unlocked clothes item.
        /// </summary>
        private List<RewardWidgetData> GetLevelUpRewards(NewRelationshipLevelPopupModel rewardsModel, CharacterConfig characterConfig , int level)
        {
            List<RewardWidgetData> nextLevelRewards = new List<RewardWidgetData>();

            string rewardMessageFormat;

            foreach (GameResourceTransaction reward in rewardsModel.reward)
            {
                // Resource rows read as a plus sign, the transaction's minValue and the translated
                // resource name, e.g. a minValue of 5 gives "+5 " followed by the name.
                rewardMessageFormat = string.Format(
                    "+{0} {1}",
                    reward.minValue.ToString(),
                    reward.resource.resourceName.Translate());

                nextLevelRewards.Add(new RewardWidgetData {Message = rewardMessageFormat, Icon = reward.resource.sprite});
            }

            // Location rows keep both message variants from the item and use the item's own icon.
            foreach (NewRelationshipLevelPopupModel.UnlockedItemData data in rewardsModel.unlockedLocations)
            {
                nextLevelRewards.Add(new RewardWidgetData
                {
                    Message = data.message,
                    MessageRelationshipView = data.messageRelationshipView,
                    Icon = data.iconSprite
                });
            }

            // Furniture and clothes rows use the generic resource sprite instead of a per-item
            // icon and carry ResourceType; the resource config is looked up again for each item.
            foreach (NewRelationshipLevelPopupModel.UnlockedItemData data in rewardsModel.unlockedImageItems)
            {
                GameResourceConfig resource = gameResources.GetGameResource(GameResourceEnum.Furniture);

                nextLevelRewards.Add(new RewardWidgetData
                {
                    Message = data.message,
                    Icon = resource.sprite,
                    ResourceType = GameResourceEnum.Furniture
                    
                });
            }
            
            foreach (NewRelationshipLevelPopupModel.UnlockedItemData data in rewardsModel.unlockedClothes)
            {
                GameResourceConfig resource = gameResources.GetGameResource(GameResourceEnum.Clothes);

                nextLevelRewards.Add(new RewardWidgetData
                {
                    Message = data.message,
                    Icon = resource.sprite,
                    ResourceType = GameResourceEnum.Clothes
                });
            }

            return nextLevelRewards;
        }
    }
}
