/*
 * Supplies what a romance sidebar entry shows for one character: a compact item with the
 * character's sprite and a countdown, and a details block with localized texts and the current
 * tasks. Both are recomputed from the romance and predate models on every property read, so Init
 * must set the character first. SecondsLeft picks a deadline by date state and subtracts the
 * current timestamp from it.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using System;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceSidebarItemModel : IDisposable, ISidebarItemModel<RomanceSidebarItemData, RomanceSidebarDetailsData>
    {
        [Inject] private IResourceManager resourceManager;
        [Inject] private ILocalizationManager localization;
        [Inject] private IPredateModel predateModel;
        [Inject] private IRomanceModel romanceModel;
        [Inject] private ITimeProvider timeProvider;

        /// <summary>
        /// Token in the localized description that is replaced by the character's localized name.
        /// </summary>
        private const string CharacterNamePlaceholder = "{CharacterName}";
        private CharacterConfig character;

        public RomanceSidebarItemModel()
        {
        }

        public RomanceSidebarItemData ItemData => GetItemData();
        public RomanceSidebarDetailsData DetailsData => GetDetailsData();

        public void Init(CharacterConfig character)
        {
            this.character = character;
        }

        public void Dispose()
        {
        }

        private RomanceSidebarItemData GetItemData()
        {
            return new RomanceSidebarItemData()
            {
                CharacterSprite = LoadCharacterSprite(character),
                secondsLeft = SecondsLeft()
            };
        }

        private RomanceSidebarDetailsData GetDetailsData()
        {
            // Returns null when the romance model has no data for the character, or when the
            // predate model has no character model for it.
            var romanceCharacterData = romanceModel.GetCharacterData(character.id);

            if (romanceCharacterData == null)
            {
                return null;
            }

            var romanceDateConfig = romanceModel.GetDateConfig(romanceCharacterData.dateId);
            var characterModel = predateModel.GetCharacterModel(this.character.id);

            if (characterModel == null)
            {
                return null;
            }
            var secondsLeft = SecondsLeft();
            // Any gender other than Man gets the female description key. A missing date config
            // leaves the title empty and both tasks null.
            var characterGender = !romanceDateConfig ? string.Empty : (this.character.gender != FenbeVex.Characters.CharacterGender.Man ? romanceDateConfig.descriptionForFemale : romanceDateConfig.descriptionForMale);
            var description = localization[characterGender].Replace(CharacterNamePlaceholder, localization[this.character.characterName]);
            var title = !romanceDateConfig ? string.Empty : romanceDateConfig.title;
            var mandatoryTask = !romanceDateConfig ? null : characterModel.MandatoryTask;
            var optionalTask = !romanceDateConfig ? null : characterModel.OptionalTask;
            // The date title goes into description and the localized text goes into
            // FirstDescription.
            return new RomanceSidebarDetailsData()
            {
                description = title,
                SecondsLeft = secondsLeft,
                MandatoryTask = mandatoryTask,
                OptionalTask = optionalTask,
                FirstDescription = description,
            };
        }

        private Sprite LoadCharacterSprite(CharacterConfig character)
        {
            return resourceManager.LoadSpriteFromAtlas(character.characterQuestSpritePath);
        }

        /// <summary>
        /// Example: in PreDate with preDateTimestamp 1000 and a current timestamp of 940, this
        /// returns 60, and the value turns negative once the deadline passes. States other than
        /// Date, StartDate and PreDate return null.
        /// </summary>
        private int? SecondsLeft()
        {
            var romanceCharacter = romanceModel.GetCharacterData(character.id);
            if (romanceCharacter == null)
            {
                return null;
            }
            switch (romanceCharacter.dateState)
            {
                case RomanceDateState.Date:
                    return romanceCharacter.dateData.dateTimestamp - timeProvider.Timestamp;
                case RomanceDateState.StartDate:
                case RomanceDateState.PreDate:
                    return romanceCharacter.predateData.preDateTimestamp - timeProvider.Timestamp;
            }

            return null;
        }
    }
}
