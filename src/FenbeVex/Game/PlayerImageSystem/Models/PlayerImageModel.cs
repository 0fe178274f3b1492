/*
 * Tracks the player's home items: which item ids are bought and, for each location scene name and
 * item type, which item id is placed. Both maps are serialized through their JsonProperty fields.
 * Lookups turn stored ids back into HomeItemConfig objects by searching PlayerImageItems on the
 * resolved Config. SetGameResources must be called before AddItem, which uses that config to grant
 * the item's bonus. SelectItem and a first AddItem for an id raise OnChanged.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using FenbeVex.Game.Clothes;
using Hollywood.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.Game.PlayerImageSystem.Models
{
    public class PlayerImageModel : ICloneable<PlayerImageModel>, Injectable, IModel
    {
        /// <summary>
        /// Only the keys matter for ownership checks; every value stored here is true.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, bool> boughtItems;
        [JsonProperty]
        private Dictionary<string, Dictionary<string, string>> locationToTypeToItemId;

        /// <summary>
        /// This field has no JsonProperty and is not copied by Clone, so a new or cloned model
        /// needs SetGameResources again before AddItem.
        /// </summary>
        private GameResourceConfig resConfig;

        public event Action OnChanged;

        public PlayerImageModel()
        {
            boughtItems = new Dictionary<string, bool>();
            locationToTypeToItemId = new Dictionary<string, Dictionary<string, string>>();
        }

        public void SetGameResources(GameResourceConfig resConfig)
        {
            this.resConfig = resConfig;
        }

        public void SelectItem(LocationConfig scene, string itemType, HomeItemConfig item)
        {
            Dictionary<string, string> typeToItemInner;
            // The inner map for a scene is created the first time an item is selected there.
            if(!locationToTypeToItemId.TryGetValue(scene.sceneName, out typeToItemInner))
            {
                Dictionary<string, string> outer = new Dictionary<string, string>();
                locationToTypeToItemId[scene.sceneName] = outer;
                typeToItemInner = outer;
            }

            // A later selection for the same type replaces the earlier id; this method does not
            // check whether the item is owned.
            typeToItemInner[itemType] = item.id;
            OnChanged.Dispatch();
        }

        public HomeItemConfig GetItem(LocationConfig scene, string itemType)
        {
            if(scene==null)
            {
                throw new Exception("Location can no be null ");
            }

            string itemId;
            Dictionary<string, string> typeToItemInner;
            // Both the scene and the type need an entry; otherwise, or when no configured item has
            // the stored id, the method returns null.
            if (locationToTypeToItemId.TryGetValue(scene.sceneName, out typeToItemInner) 
                && typeToItemInner.TryGetValue(itemType, out itemId))
            {
                Config config = this.Resolve<Config>();
                return config.PlayerImageItems.Find(x => x.id == itemId);
            }

            return null;
        }

        public List<HomeItemConfig> GetItemList(LocationConfig scene)
        {
            if (scene == null)
            {
                throw new Exception("Location can no be null ");
            }

            // An unknown scene gives an empty list, not null.
            List<HomeItemConfig> items = new List<HomeItemConfig>();
            Dictionary<string, string> typeToItemInner;
            if (locationToTypeToItemId.TryGetValue(scene.sceneName, out typeToItemInner))
            {
                Config config = this.Resolve<Config>();
                foreach (var itemId in typeToItemInner.Values)
                {
                    var item = config.PlayerImageItems.Find(x => x.id == itemId);
                    // Ids that no configured item matches are skipped, so the list can be shorter
                    // than the number of stored types.
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }
            return items;
        }

        public void AddItem(HomeItemConfig item)
        {
            // Adding an id that is already bought does nothing: no transaction and no event.
            if (!boughtItems.ContainsKey(item.id))
            {
                var resUtils = this.Resolve<IResourceUtils>();
                var transaction = new TransactionBatch()
                {
                    transaction = new GameResourceTransaction[]
                    {
                        resConfig.ToTransaction(item.PlayerImageBonus)
                    },
                    type = TransactionBatchType.InGameWithoutDropItem
                };

                // The bonus transaction is applied before the id is recorded as bought.
                resUtils.ApplyTransactions(transaction);
                boughtItems.Add(item.id, true);
                OnChanged.Dispatch();
            }
        }

        public bool ContainsItem(HomeItemConfig item)
        {
            return ContainsItem(item.id);
        }

        public bool ContainsItem(string id)
        {
            return boughtItems.ContainsKey(id);
        }

        /// <summary>
        /// Both maps are copied, each inner map included, so edits on the clone leave this model
        /// unchanged; OnChanged subscribers are not carried over.
        /// </summary>
        public PlayerImageModel Clone()
        {
            var imageModel = new PlayerImageModel();
            imageModel.boughtItems = new Dictionary<string, bool>(this.boughtItems);
            imageModel.locationToTypeToItemId = new Dictionary<string, Dictionary<string, string>>(locationToTypeToItemId.Count);
            foreach(var pair in locationToTypeToItemId)
            {
                imageModel.locationToTypeToItemId[pair.Key] = new Dictionary<string, string>(pair.Value);
            }
            return imageModel;
        }
    }
}
