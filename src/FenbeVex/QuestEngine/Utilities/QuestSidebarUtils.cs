/*
 * Extension helpers that turn a quest's unmet requirements into QuestLock data for the sidebar.
 * GetLocationLock checks whether the quest's accepted-state location is still locked.
 * GetResourceConditionLock tries that first and otherwise looks at the first resource condition.
 * GetLockCondition looks at the goal resources the player still needs. Each of them ends in
 * MakeQuestLock, which picks a message key and a localized level text from the requirement type;
 * ToRequirementType maps plain resource ids to a type.
 */
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using System;
using System.Linq;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    using FenbeVex.Utilities;
    public static class QuestSidebarUtils
    {
        /// <summary>
        /// Returns null when the quest has no accepted-state location or that location is in any
        /// state other than Locked; otherwise the lock mirrors the location's requirement info.
        /// </summary>
        public static QuestLock GetLocationLock(this QuestModel quest, LocationModel locationModel, LocationSystemUtils locationSystemUtils, ILocalizationManager localization)
        {
            var loc = quest.config.GetQuestStateLocation(QuestStateEnum.Accepted); // get location
            if (loc == null) return null;
            var state = locationModel.GetLocationState(loc).state;
            if(state != LocationState.Locked) return null;
            var req = locationSystemUtils.GetRequirementInfo(loc); // get the requirement
           // A missing required level becomes 0, and the character quest sprite is used over the
           // generic requirement icon whenever it is set.
           return MakeQuestLock(req.type, req.requiredLevel ?? 0, req.characterQuestSprite ?? req.requirementIcon, localization, req.character);
        }

        /// <summary>
        /// A locked location takes precedence, so a quest behind a locked location reports that
        /// lock even if its conditions are also unmet. Only the first condition and its first
        /// resource condition are inspected.
        /// </summary>
        public static QuestLock GetResourceConditionLock(this QuestModel quest, IResourceUtils resUtils, ICharacterCollectionConfig characters, ILocalizationManager localization, LocationModel locationModel, LocationSystemUtils locationUtils)
        {
            var locLock = quest.GetLocationLock(locationModel, locationUtils, localization);
            if (locLock != null) return locLock;

            if(quest.config.conditions.Count() == 0) return null; // no condition, no lock!
            var resourceConditions = quest.config.conditions.First().resourceConditions; // get first condition
            if(resourceConditions.Count() == 0) return null;

            // If the player needs no resources for the Available state, there is no lock.
            var query = resUtils.QuestConditionGameResourcesPlayerNeeded(quest, QuestStateEnum.Available);
            if(query.Length == 0) return null;

            // else we have what we need , lets get everything, and acquire QuestLock object
            Sprite characterIcon = null;
            Sprite customIcon = null;
            CharacterConfig character = null;


            var firstResourceCondition = resourceConditions.First();
            // Throws rather than returning null, so a quest whose resource condition has no
            // resource fails here instead of producing an empty lock.
            if(firstResourceCondition.resource == null) { 
                throw new Exception("Error in quest: "+quest.config.name+". Quest has Resource condition but the resource for the condition is null.");
            }
            LocationSystemUtils.LocationRequirements.RequirementType requirementType;


            // Relationship conditions show the character's quest sprite, loaded through a resolved
            // IResourceManager. Every other resource type takes its requirement type from the
            // resource id and uses the resource's own sprite.
            if(firstResourceCondition.resource.type == GameResourceType.RelationshipLevel)
            {
                character = characters.GetCharacterByRelationshipResource(firstResourceCondition.resource);
                characterIcon = InjectableExtensions.Resolve<IResourceManager>().LoadSpriteFromAtlas(character.characterQuestSpritePath);
                requirementType = LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel;
            }
            else
            {
				requirementType = ToRequirementType(firstResourceCondition.resource.id);
				customIcon = firstResourceCondition.resource.sprite;
                character = null;
            }
            
            // The level shown is the condition's required amount; a character icon, when set,
            // takes priority over the custom icon.
            return MakeQuestLock(requirementType, firstResourceCondition.amount, characterIcon ?? customIcon, localization, character);
        }


        /// <summary>
        /// questLock must not be null, since its requirement type is read directly. Clue and any
        /// type without its own case fall back to the unknown message.
        /// </summary>
        public static string GetQuestLockedMessage(this QuestModel quest, QuestLock questLock, ILocalizationManager localization)
        {
            switch (questLock.requirementType)
            {
                case LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel:
                    return localization.Get("locationunlockrequirementspopup.relationship.message");
                case LocationSystemUtils.LocationRequirements.RequirementType.ReputationLevel:
                    return localization.Get("locationunlockrequirementspopup.reputation.message");
                case LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints:
                    return localization.Get("locationunlockrequirementspopup.status.message");
                case LocationSystemUtils.LocationRequirements.RequirementType.Unknown:
                default:
                    return localization.Get("locationunlockrequirementspopup.unknown.message");
            }


        }

        /// <summary>
        /// Works from the quest's goals rather than its conditions and builds a lock from the first
        /// resource the player still needs; returns null when nothing is needed. Unlike the
        /// condition variant, it does not check for a location lock.
        /// </summary>
        public static QuestLock GetLockCondition(this QuestModel quest, IResourceUtils resUtils, ICharacterCollectionConfig characters, ILocalizationManager localization)
        {
            Sprite characterIcon = null;
            Sprite customIcon = null;
            CharacterConfig character = null;
            var query = resUtils.QuestGoalsGameResourcesPlayerNeeded(quest);
            // here we have the goals that are checked, we only expect one so
            // we CANT have any quest that has multiple goals with the single gamereuirbamcetransaction system we let
            // the support to multiple EXIST because who knows if we gonna support once
            if(query.Length == 0) return null;

            var firstResource = query.First();


            if(firstResource.resource == null) { 
                throw new Exception("Error in quest: "+quest.config.name+". Quest has condition but the resource for the condition is null.");
            }


            LocationSystemUtils.LocationRequirements.RequirementType requirementType;

            // Clue resources get the Clue type with no icon and no character; MakeQuestLock then
            // leaves both message and level text blank.
            if(firstResource.resource.type == GameResourceType.RelationshipLevel)
            {
                character = characters.GetCharacterByRelationshipResource(firstResource.resource);
                characterIcon = InjectableExtensions.Resolve<IResourceManager>().LoadSpriteFromAtlas(character.characterQuestSpritePath);
                requirementType = LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel;
            } else if (firstResource.resource.type == GameResourceType.Clue)
			{
				requirementType = LocationSystemUtils.LocationRequirements.RequirementType.Clue;
			}
            else
            { 
				requirementType = ToRequirementType(firstResource.resource.id);
				customIcon = firstResource.resource.sprite;
				if (requirementType == LocationSystemUtils.LocationRequirements.RequirementType.Clue)
				{
					// Here the level is parsed from the resource description, so a description
					// that is not an integer makes Int32.Parse throw.
					return MakeQuestLock(requirementType, Int32.Parse(firstResource.resource.description), characterIcon ?? customIcon, localization, character);
				}
            }

            // The level comes from the needed resource's Value; for Clue it has no effect, because
            // that case sets blank text.
            return MakeQuestLock(requirementType, firstResource.Value, characterIcon ?? customIcon, localization, character);
        
        }

        // HELPERS
        private static QuestLock MakeQuestLock(LocationSystemUtils.LocationRequirements.RequirementType requirementType,  int level, Sprite sprite, ILocalizationManager localization, CharacterConfig character)
        {
            // message holds a localization key, or a single space when the type has none, while
            // levelTxt is already localized text. For example, level 5 with RelationshipLevel
            // fills 5 into the relationship amount template.
            string message;
            string levelTxt;
            switch (requirementType)
            {
                case LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel:
                if(character != null && character.IsRomanceCharacter) { 
                        message = "locked_sidebar_romance";
                } else {
                        message = "locked_sidebar_relat";
                    }
                    levelTxt = String.Format(localization.Get("sidebar.details.resourceamount.relationship"), level);
                    break;
                case LocationSystemUtils.LocationRequirements.RequirementType.ReputationLevel:
                    message = "locked_sidebar_rep";
                    levelTxt = String.Format(localization.Get("sidebar.details.resourceamount.reputation"), level);
                    break;
                case LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints:
                    message = "locked_sidebar_status";
                    levelTxt = String.Format(localization.Get("sidebar.details.resourceamount.status"), level);
                    break;
                case LocationSystemUtils.LocationRequirements.RequirementType.Unknown:
                    message = " ";
                    // Unknown types show the bare number, so level 5 becomes "5".
                    levelTxt = level.ToString();
                    break;
                // Clue and any unlisted type get blank message and level text, and the level
                // argument is not used.
                case LocationSystemUtils.LocationRequirements.RequirementType.Clue:
                default:
                    message = " ";
                    levelTxt = " ";
                    break;
            }

            var lockData = new QuestLock();
            lockData.message = message;
            lockData.levelText = levelTxt;
            lockData.icon = sprite;
            lockData.requirementType = requirementType;
            lockData.character = character;
            return lockData;
        }

        /// <summary>
        /// Only ids 8, 100 and 7 map to a specific type; every other id becomes Unknown, so this
        /// never returns Clue.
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
                default:
                    return LocationSystemUtils.LocationRequirements.RequirementType.Unknown;
            }
        }

      

    }



}
