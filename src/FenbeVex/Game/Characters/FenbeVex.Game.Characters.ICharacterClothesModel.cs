/*
 * Clothing state: bought item and colour ids as sets, pending gifts as sets under string keys, and
 * worn items per character key.
 */
using System.Collections.Generic;

namespace FenbeVex.Game.Characters
{
    public interface ICharacterClothesModel
    {
        HashSet<string> BoughtItems { get; set; }
        HashSet<string> BoughtColors { get; set; }
        Dictionary<string, HashSet<string>> PendingGifts { get; set; }

        Dictionary<string, CharacterItems> WornByCharacter { get; set; }
    }
}
