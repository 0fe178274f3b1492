/*
 * Answers three questions about locations for the UI: what a location needs before it can be
 * unlocked, how to phrase that need, and which indoor door is nearest the camera.
 * GetRequirementInfo checks sources in a fixed order and returns the first match. It looks first
 * at the location's own first required resource when the location is ToBuy, then at character
 * relationship rewards, then at XP level rewards, and last at player image rewards.
 * GetLocationMessage turns the result's type into localized text. GetClosestDoor reads the door
 * list from the global view model and compares only horizontal distance to the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Configs;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.RewadsSystem;
using FenbeVex.Localization;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.ResourcesEngine;

namespace FenbeVex.LocationSystem
{
    public class LocationSystemUtils : Injectable, IUtility
    {
        [Inject]
        private GlobalViewModel viewModel;
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private Configs.GameConfig gameConfig;
        [Inject]
        private ICharacterCollectionConfig characterConfig;
        [Inject]
        private IGameResourceCollection gameResources;
        [Inject]
        private ILocalizationManager localization;
        [Inject]
        private IResourceManager resourceManager;

        /// <summary>
        /// Result of GetRequirementInfo; which fields are filled depends on type, and an Unknown
        /// result leaves every other field at its default, including a null requiredLevel.
        /// </summary>
        public struct LocationRequirements
        {
            public enum RequirementType
            {
                Unknown,
                StatusPoints,
                RelationshipLevel,
                ReputationLevel,
                ResourceLevel,
                Clue,
                Location
            }

            public CharacterConfig character;
            public Sprite characterIcon;
            public Sprite characterQuestSprite;
            public int? requiredLevel;
            public string requiredLevelText;
            public Sprite requirementIcon;
            public RequirementType type;
            public GameResourceTransaction transaction;
        }

        public LocationRequirements GetRequirementInfo(LocationConfig location)
        {
            var stateWithMsg = locationModel.GetLocationState(location);
            var isToBuy = stateWithMsg.state == LocationState.ToBuy;
            // The resource requirement applies only while the location is in the ToBuy state and
            // lists at least one resource; only the first entry is used, so a first entry worth
            // 500 gives requiredLevel 500.
            if (isToBuy && location.requiredResources.Length>0)
            {
                var res = location.requiredResources[0];
                return new LocationRequirements()
                {
                    transaction = res,
                    requiredLevel = res.Value,
                    requirementIcon = res.resource.dropItemSprite,
                    type = LocationRequirements.RequirementType.ResourceLevel
                };
            }

            // Searches for a relationship level reward that moves this location into ToBuy; the
            // first character and level found in list order wins, so a level-3 reward gives
            // requiredLevel 3 and the text 'Level: 3'.
            foreach (var character in characterConfig.characters)
            {
                foreach (var levelReward in character.relationshipLevelUpReward)
                {
                    foreach (var change in levelReward.locationStateChanges)
                    {
                        if (change.config == location && change.state.state == LocationState.ToBuy)
                        {
                            return new LocationRequirements()
                            {
                                requiredLevel = levelReward.level,
                                character = character,
                                characterIcon = resourceManager.LoadSpriteFromAtlas(character.characterRelationshipSpritePath),
                                characterQuestSprite = resourceManager.LoadSpriteFromAtlas(character.characterQuestSpritePath),
                                requirementIcon = gameResources.GetGameResource(UserResourceEngine.Configs.GameResourceType.QuestTaskPoints).sprite,
                                requiredLevelText = "Level: " + levelReward.level,
                                type = LocationRequirements.RequirementType.RelationshipLevel
                            };
                        }
                    }
                }
            }

            // Reached only when no relationship reward matched, so a location unlocked by both
            // kinds of reward is reported as a relationship requirement.
            foreach (var levelReward in gameConfig.xpLevelUpRewards)
            {
                foreach (var change in levelReward.locationStateChanges)
                {
                    if (change.config == location && change.state.state == LocationState.ToBuy)
                    {
                        return new LocationRequirements()
                        {
                            requiredLevel = levelReward.level,
                            requiredLevelText = "Level: " + levelReward.level,
                            requirementIcon = gameResources.GetGameResource(UserResourceEngine.Configs.GameResourceType.ExperiencePoints).sprite,
                            type = LocationRequirements.RequirementType.ReputationLevel
                        };
                    }
                }
            }

            // Player image rewards are checked last; their text is the bare level number, without
            // the 'Level: ' prefix used above.
            foreach (var levelReward in gameConfig.playerImageLevelUpRewards)
            {
                foreach (var change in levelReward.locationStateChanges)
                {
                    if (change.config == location && change.state.state == LocationState.ToBuy)
                    {
                        return new LocationRequirements()
                        {
                            requiredLevel = levelReward.level,
                            requiredLevelText = levelReward.level.ToString(),
                            requirementIcon = gameResources.GetGameResource(100).sprite,
                            type = LocationRequirements.RequirementType.StatusPoints
                        };
                    }
                }
            }
            // No source matched, so only type is set.
            return new LocationRequirements()
            {
                type=LocationRequirements.RequirementType.Unknown
            };
        }


        public string GetLocationMessage(LocationRequirements locationRequirements)
        {
            // Only ResourceLevel fills the format string, with the resource name as {0} and the
            // amount as {1}; Clue, Location and Unknown all get the unknown message.
            switch (locationRequirements.type)
            {
                case LocationRequirements.RequirementType.ResourceLevel:
                    return string.Format(localization.Get("locationunlockrequirementspopup.resource.message"), locationRequirements.transaction.resource.resourceName,locationRequirements.transaction.Value);
                case LocationRequirements.RequirementType.RelationshipLevel:
                    return localization.Get("locationunlockrequirementspopup.relationship.message");
                case LocationRequirements.RequirementType.ReputationLevel:
                    return localization.Get("locationunlockrequirementspopup.reputation.message");
                case LocationRequirements.RequirementType.StatusPoints:
                    return localization.Get("locationunlockrequirementspopup.status.message");
                case LocationRequirements.RequirementType.Unknown:
                default:
                    return localization.Get("locationunlockrequirementspopup.unknown.message");
            }
        }

        /// <summary>
        /// Returns null when there is no main camera or no indoor door. Outdoor doors are skipped,
        /// and the strict comparison keeps the first door on a tie: with the camera at x 10 and
        /// doors at 7 and 13, the door earlier in the list wins.
        /// </summary>
        public IDoorView GetClosestDoor()
        {
            IDoorView closestDoor = null;

            Camera mainCamera = Camera.main;

            if (mainCamera != null)
            {
                List<IDoorView> doors = viewModel.Doors;
                float shortestDistance = float.PositiveInfinity;

                foreach (IDoorView door in doors)
                {
                    if (!door.Location.outdoor)
                    {
                        float distance = Mathf.Abs(door.transform.position.x - mainCamera.transform.position.x);

                        if (distance < shortestDistance)
                        {
                            shortestDistance = distance;
                            closestDoor = door;
                        }
                    }
                }
            }

            return closestDoor;
        }
    }
}
