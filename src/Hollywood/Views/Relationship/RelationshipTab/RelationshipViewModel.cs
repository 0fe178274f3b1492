/*
 * Supplies relationship characters as view data. The list is built from config on the first access
 * to Characters, Count or GetItem, then cached, and it is rebuilt only by UpdateCharacters. Update
 * only raises OnUpdate and leaves the cache as it is.
 */
using Hollywood.Configs;
using FenbeVex.Configs;
using Hollywood.Managers;
using Hollywood.Models;
using FenbeVex.Controls.ListView;
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using System;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Localization;

namespace Hollywood.Views.Relationship.RelationshipTab
{
    public class RelationshipViewModel : IMZListViewDataSource<RelationshipCharacterViewData>, Injectable
    {
        [Inject]
        private Config config = null;

        [Inject]
        private GlobalModel globalModel = null;

        [Inject]
        private IResourceUtils resourceUtils = null;

        [Inject]
        private ILocalizationManager localization = null;

        [Inject]
        private IRelationshipHelper relationshipHelper = null;

        private IList<RelationshipCharacterViewData> characters;

        public event Action OnUpdate;

        public int Count => this.Characters.Count;

        public RelationshipCharacterViewData GetItem(int index) => this.Characters[index];

        /// <summary>
        /// Compares each Config with ==; when no character matches, it returns 0, the same value as
        /// for the first character.
        /// </summary>
        public int GetIndex(CharacterConfig character)
        {
            var charsCount = this.Characters.Count;
            for (int i = 0; i < charsCount; i++)
            {
               if(this.Characters[i].Config == character) return i;
            }
            return 0;
        }

        public void Update()
        {
            this.OnUpdate.Dispatch();
        }

        public void UpdateCharacters() => this.characters = this.GetCharacters().ToList();

        public IList<RelationshipCharacterViewData> Characters
        {
            get
            {
                this.characters = this.characters ?? this.GetCharacters().ToList();
                return this.characters;
            }
        }

        /// <summary>
        /// Array.Sort reorders the config's own characters array in place by relationshipViewOrder.
        /// Only characters that have a relationShipLevel and an order above 0 are then kept and
        /// converted by the helper. For example, orders 3, 0 and 1 sort to 0, 1 and 3 and yield the
        /// characters with 1 and 3, in that order.
        /// </summary>
        private IEnumerable<RelationshipCharacterViewData> GetCharacters()
        {
            var characters = this.config.Characters.characters;
            Array.Sort(characters, (CharacterConfig x, CharacterConfig y) => x.relationshipViewOrder.CompareTo(y.relationshipViewOrder));

			return characters
                .FindAll(character => character.relationShipLevel != null && character.relationshipViewOrder > 0)
                .Select(relationshipHelper.ToRelationshipCharacter);
        }
    }
}
