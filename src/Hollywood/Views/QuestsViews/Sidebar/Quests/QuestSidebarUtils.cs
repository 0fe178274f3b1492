/*
 * Builds the QuestLock shown for a quest in the sidebar when the quest cannot be started yet.
 * GetLocationLock covers quests whose accepted-state location is still locked, and
 * GetLockCondition covers quests that need player resources. Both reduce to a requirement type, a
 * level and a sprite, which MakeQuestLock turns into a message key, a localized level text and an
 * icon. A null return means no lock applies.
 */
using System;
using System.Linq;
using Hollywood.Configs;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public static class QuestSidebarUtils
    {
        /// <summary>
        /// Returns null when the quest names no location for the Accepted state or when that
        /// location is not Locked. Otherwise the location's requirement info supplies the type, the
        /// level (0 when requiredLevel is null) and the sprite, preferring the character quest
        /// sprite over the requirement icon.
        /// </summary>
        public static QuestLock GetLocationLock(this QuestModel quest, LocationModel locationModel, LocationSystemUtils locationSystemUtils, ILocalizationManager localization)
        {
            var location = quest.config.GetQuestStateLocation(QuestStateEnum.Accepted);
            if (location == null)
            {
                return null;
            }

            var state = locationModel.GetLocationState(location.id).state;
            if (state != LocationState.Locked)
            {
                return null;
            }

            var info = locationSystemUtils.GetRequirementInfo(location);
            return MakeQuestLock(info.type, (int) (info.requiredLevel == null ? 0 : info.requiredLevel), info.characterQuestSprite ?? info.requirementIcon, localization);
        }

        /// <summary>
        /// Only the first needed resource is used, even if several are listed, and an empty list
        /// means no lock. A null resource on that entry throws, naming the quest.
        /// </summary>
        public static QuestLock GetLockCondition(this QuestModel quest, IResourceUtils resUtils, Config config, ILocalizationManager localization)
        {
            Sprite characterQuestSprite = null;
            var questGoalsGameResourcesPlayerNeeded = resUtils.QuestGoalsGameResourcesPlayerNeeded(quest);
            // check if quest is locked by player conditions
            if (questGoalsGameResourcesPlayerNeeded.Length == 0)
            {
                return null;
            }

            var req = questGoalsGameResourcesPlayerNeeded.First();
            if (req.resource == null)
            {
                throw new Exception("Error in quest: " + quest.config.name + ". Quest has condition but the resource for the condition is null.");
            }

            LocationSystemUtils.LocationRequirements.RequirementType requirementType;
            // Relationship resources take their type and sprite from the matching character, and
            // that sprite then wins over the resource sprite; other resources are typed by their
            // id.
            if (req.resource.type == GameResourceType.RelationshipLevel)
            {
                var character = config.Characters.GetCharacterByRelationshipResource(req.resource);
                characterQuestSprite = character.characterQuestSprite;
                requirementType = LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel;
            }
            else
            {
                requirementType = ToRequirementType(req.resource.id);
            }

            var icon = req.resource.sprite;
            return MakeQuestLock(requirementType, req.Value, characterQuestSprite ?? icon, localization);
        }

        /// <summary>
        /// message is a fixed key for each type. level is passed as the only format argument, so it
        /// fills the {0} placeholder of the localized string fetched for that type.
        /// </summary>
        private static QuestLock MakeQuestLock(LocationSystemUtils.LocationRequirements.RequirementType requirementType, int level, Sprite sprite, ILocalizationManager localization)
        {
            string message, levelText;
            switch (requirementType)
            {
                case LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel:
                {
                    message = "locked_sidebar_relat";
                    levelText = string.Format(localization.Get("sidebar.details.resourceamount.relationship"), level);
                    break;
                }
                case LocationSystemUtils.LocationRequirements.RequirementType.ReputationLevel:
                {
                    message = "locked_sidebar_rep";
                    levelText = string.Format(localization.Get("sidebar.details.resourceamount.reputation"), level);
                    break;
                }
                case LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints:
                {
                    message = "locked_sidebar_status";
                    levelText = string.Format(localization.Get("sidebar.details.resourceamount.status"), level);
                    break;
                }
                // Unknown and any unlisted type give single-space texts rather than empty ones.
                case LocationSystemUtils.LocationRequirements.RequirementType.Unknown:
                default:
                {
                    message = " ";
                    levelText = " ";
                    break;
                }
            }

            return new QuestLock
            {
                message = message,
                levelText = levelText,
                icon = sprite,
                requirementType = requirementType
            };
        }

        /// <summary>
        /// Only three resource ids map to a type; any other id gives Unknown, which MakeQuestLock
        /// turns into blank texts.
        /// </summary>
        private static LocationSystemUtils.LocationRequirements.RequirementType ToRequirementType(int resourceId)
        {
            switch (resourceId)
            {
                case 8:
                    return LocationSystemUtils.LocationRequirements.RequirementType.ReputationLevel;
                case 100:
                    return LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints;
                case 7:
                    return LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel;
            }

            return LocationSystemUtils.LocationRequirements.RequirementType.Unknown;
        }
    }
}
