/*
 * Pairs a discovery item's name with a sprite that JSON serialization skips.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using Newtonsoft.Json;

namespace FenbeVex.QuestEngine.Configs
{
    public class DicoveryItemConfig : LanveTor
    {
        public string itemName;

        [JsonIgnore]
        public Sprite sprite;
    }

}
