/*
 * Turns a store purchase requirement into an UnlockRequirement for display, with an icon, a
 * resource type, a value and a localized label. Relationship-level requirements do not use the
 * config's own sprite. Instead they load a character icon from the atlas through the resource
 * manager, and which icon is chosen depends on the "UnlockRomanceCharacters" checkpoint and on
 * whether the character is a romance character. A separate method builds a fixed wedding
 * requirement from a sprite path.
 */
using UnityEngine;
using FenbeVex.Configs;
using FenbeVex.Game;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.CheckpointSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Clothes
{
    public class StoreHelper : Injectable, IStoreHelper
    {
        [Inject]
        private ICharacterCollectionConfig characterCollection;

        [Inject]
        private ILocalizationManager localization;

        [Inject]
        private ICheckpointModel checkpointModel;

        [Inject]
        private IResourceManager resourceManager;

        public StoreHelper()
        {
        }

        public UnlockRequirement ToUnlockRequirement(PurchaseItemRequirement requirement)
        {
            // A requirement without a config still yields a displayable locked entry, with no
            // icon, the Generic type and a value of 0.
            if (requirement.config == null)
            {
                return new UnlockRequirement()
                {
                    Icon = null,
                    ResourceType = GameResourceType.Generic,
                    Value = 0,
                    Label = localization["sidebar.details.resourceamount.locked"]
                };
            }

            var config = requirement.config;
            var sprite = config.sprite;
            // For relationship levels the config sprite is replaced by a character icon, found
            // through the character owning that relationship resource.
            if (config.type == GameResourceType.RelationshipLevel)
            {
                var character = characterCollection.GetCharacterByRelationshipResource(config);
                var showUnlockedRomanceCharacterIcon = checkpointModel.HasCheckpoint("UnlockRomanceCharacters");
                // If no character matches the config, the path stays empty and is still passed to
                // LoadSpriteFromAtlas.
                var spritePath = string.Empty;
                // While the checkpoint is missing, romance characters show the generic
                // relationship icon. Once it exists, and for every non-romance character, their
                // own relationship icon is used. The ?? operator only falls back on null, not on
                // empty strings.
                if (!showUnlockedRomanceCharacterIcon && character != null && character.IsRomanceCharacter)
                {
                    spritePath = character.relationshipGenericIconPath ?? character.characterRelationshipIconPath;
                }
                else if (character != null)
                {
                    spritePath = character.characterRelationshipIconPath ?? character.characterQuestSpritePath;
                }
                sprite = resourceManager.LoadSpriteFromAtlas(spritePath);
            }

            string label;
            // Picks the localized template by resource type and inserts the required amount as
            // {0}. For example, RelationshipLevel with value 5 formats the relationship template
            // with 5. Types not listed get the bare number, such as "5".
            switch (config.type)
            {
                case GameResourceType.RelationshipLevel:
                    label = string.Format(localization["sidebar.details.resourceamount.relationship"], requirement.value);
                    break;
                case GameResourceType.ExperienceLevel:
                    label = string.Format(localization["sidebar.details.resourceamount.reputation"], requirement.value);
                    break;
                case GameResourceType.Generic:
                    label = string.Format(localization["sidebar.details.resourceamount.status"], requirement.value);
                    break;
                default:
                    label = requirement.value.ToString();
                    break;
            }

            return new UnlockRequirement()
            {
                Icon = sprite,
                ResourceType = config.type,
                Value = requirement.value,
                Label = label
            };
        }

        public UnlockRequirement CreateWeddingUnlockRequirement(string spritePath)
        {
            // Uses the Generic type with a value of 0 and a literal, unlocalized label.
            var sprite = resourceManager.LoadSpriteFromAtlas(spritePath);
            return new UnlockRequirement()
            {
                Icon = sprite,
                ResourceType = GameResourceType.Generic,
                Value = 0,
                Label = "Wedding"
            };
        }
    }
}
