/*
 * Stores a friend's clothes state: bought item and colour ids, pending gifts, and worn items per
 * character key. Clone produces a copy that can be edited without changing the bought-id sets of
 * this one.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.Game.Characters
{
    public class FriendCharacterClothesModel : ICloneable<FriendCharacterClothesModel>, ICharacterClothesModel
    {
        public HashSet<string> BoughtItems { get; set; }

        public HashSet<string> BoughtColors { get; set; }

        /// <summary>
        /// Unlike the other collections, the constructor leaves this null, and Clone does not carry
        /// it over, so a clone starts with it null.
        /// </summary>
        public Dictionary<string, HashSet<string>> PendingGifts { get; set; }

        public Dictionary<string, CharacterItems> WornByCharacter { get; set; }

        public FriendCharacterClothesModel()
        {
            BoughtItems = new HashSet<string>();
            BoughtColors = new HashSet<string>();
            WornByCharacter = new Dictionary<string, CharacterItems>();
        }

        public FriendCharacterClothesModel Clone()
        {
            FriendCharacterClothesModel clone = new FriendCharacterClothesModel();
            // New HashSets are built so that changing the clone's bought ids leaves this model's
            // sets untouched.
            clone.BoughtItems = new HashSet<string>(this.BoughtItems);
            clone.BoughtColors = new HashSet<string>(this.BoughtColors);
            clone.WornByCharacter = CloneUtils.CloneDictionary(this.WornByCharacter);

            return clone;
        }
    }
}
