/*
 * Supplies the data for one tutorial entry in the quest sidebar: a character sprite for the item
 * row and a localized title and description for the details panel. Init stores the character and
 * two localization keys. Each read of ItemData or DetailsData builds a new data object, so the
 * sprite load and the text lookups run again on every read.
 */
namespace FenbeVex.QuestEngine.Tutorial
{
    using FenbeVex.Configs;
    using FenbeVex.Core.UI;
    using FenbeVex.IoC;
    using FenbeVex.Localization;
    using FenbeVex.ResourcesEngine;
    using Hollywood.Views.QuestsViews.Sidebar.Quests;
    using System;
    using UnityEngine;

    public class QuestTutorialItemModel : IDisposable, ISidebarItemModel<SidebarItemData, SidebarDetailsData>
    {
        [Inject]
        private IResourceManager resourceManager;
        [Inject]
        private ILocalizationManager localization;
        private CharacterConfig character;
        private string title;
        private string description;

        public QuestTutorialItemModel()
        {
        }

        public void Dispose()
        {
        }

        public void Init(CharacterConfig character, string title, string description)
        {
            this.character = character;
            this.title = title;
            this.description = description;
        }

        private Sprite LoadCharacterSprite(CharacterConfig character) =>
            this.resourceManager.LoadSpriteFromAtlas(character.characterQuestSpritePath);

        public SidebarDetailsData DetailsData
        {
            get
            {
                SidebarDetailsData data = new SidebarDetailsData();
                // Title and description hold localization keys, not display text, and are turned
                // into text through the localization indexer here.
                data.title = this.localization[this.title];
                data.description = this.localization[this.description];
                return data;
            }
        }

        public SidebarItemData ItemData
        {
            get
            {
                SidebarItemData data = new SidebarItemData();
                // The sprite is loaded from the atlas using the quest sprite path in the character
                // config.
                data.CharacterSprite = this.LoadCharacterSprite(this.character);
                return data;
            }
        }
    }
}
