/*
 * Describes one episode: its content (prefab, location, quests), its purchase data (price, store
 * item id, special offer) and its presentation sprites, which JSON skips. StateHash condenses the
 * id, price and offer expiry into a fingerprint string.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;
using System;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.QuestSystem;
using Newtonsoft.Json;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using System.Text;
using System.Security.Cryptography;

namespace FenbeVex.QuestEngine.Configs
{
    [Serializable]
    public class EpisodeConfig : LanveTor
    {
        public int id;
        [TextArea(3, 10)]
        public string episodeName;
        public bool autoSkipTransition;
        [TextArea(3, 10)]
        public string description;

        [JsonIgnore]
        public GameObject prefab;
        public LocationConfig location;
        [HideInInspector]
        public QuestConfig[] quests;
        [HideInInspector]
        public QuestConfig[] tappableQuests;

        public bool needsToBePurchased;
        public float realMoneyPrice;
        [JsonIgnore]
        public Sprite mainSprite;
        [JsonIgnore]
        public Sprite characterSprite1;
        [JsonIgnore]
        public Sprite characterSprite2;
        [JsonIgnore]
        public Sprite characterSprite3;
        public string purchaseDescription;
        public string purchaseLargeDescription;
        [JsonIgnore]
        public Sprite[] newCharactersImage;
        public string newLocationName;

        public string appStoreItemId;
        public bool specialOfferActive;
        public int specialOfferExpirationTimestampSec;
        public int transitionTime = 10;

        /// <summary>
        /// The hash is MD5 over "{id}_{realMoneyPrice}_{specialOfferExpirationTimestampSec}_", e.g.
        /// "7_4.99_0_", written as 32 hex characters once BitConverter's dashes are removed. Only
        /// these three fields affect it, and it is recomputed on every get.
        /// </summary>
        public string StateHash
        {
            get
            {
                var hasher = MD5.Create();
                var hashInput = $"{id}_{realMoneyPrice}_{specialOfferExpirationTimestampSec}_";

                var hash = hasher.ComputeHash(hashInput.GetBytes());

                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        public override string ToString()
        {
            // Here name is the inherited member, not episodeName.
            return $"EpisodeConfig(id: {id}, name:{episodeName}), fileName:{name}";
        }
    }
}
