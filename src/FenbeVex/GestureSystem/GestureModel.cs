/*
 * Holds one gesture pin's state: the gesture config it was built with and the character the player
 * selected. The view data it exposes is computed on every property read instead of being stored.
 * That data comes from the romance interest character ids, their character configs, and the
 * gesture's rewards and requirements. The injected services must be set before these properties
 * are read, and the model factory does this right after construction.
 */
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands;
using FenbeVex.Game;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace FenbeVex.GestureSystem
{
   public class GestureModel : Injectable
        , IModel
        , IGesturePinModel
    {
        public GestureModel(GestureConfig config)
        {
            gestureConfig = config;
        }
        
        [Inject]
        private FenbeVex.Game.Characters.CharactersModel charactersModel;

        [Inject]
        private Hollywood.Configs.Config config;

        public IList<GestureCharacterViewData> CharacterViewData
        {
            get { return GetCharacterViewData(); }
        }

        public IList<RequiredResourceViewData> RequiredResourceViewData
        {
            get { return GetRequiredResourceViewData(); }
        }
 
        public CharacterConfig SelectedCharacter { get; set; }

        public GestureConfig Config
        {
            get { return gestureConfig; }
        }

        /// <summary>
        /// The index is a position in the romance interest id list, the same list and order used to
        /// build CharacterViewData. An index picked from that list therefore maps back to its
        /// character config, so it must be within the list's range.
        /// </summary>
        public CharacterConfig GetCharacterByIndex(int value)
        {
            var ids = charactersModel.GetRomanceInterestCharacterIds();
            var id = ids[value];

            CharacterConfig character = config.Characters.GetCharacterConfig(id);

            return character;
        } 

        /// <summary>
        /// Converts the gesture's required transactions into view entries through the resource
        /// utilities.
        /// </summary>
        private IList<RequiredResourceViewData> GetRequiredResourceViewData()
        {
            GameResourceTransaction[] requiredResourceTransactions = gestureConfig.RequiredResources;
            IList<RequiredResourceViewData> data = resUtils.GetRequiredResourceViewData(requiredResourceTransactions);
            return data;
        }

   
        /// <summary>
        /// Builds one entry per romance interest character, each holding the character's happy
        /// sprite loaded from the atlas and a list of reward entries.
        /// </summary>
        private IList<GestureCharacterViewData> GetCharacterViewData()
        {
            var farmCharacterViewDataList = new List<GestureCharacterViewData>();

            var ids = charactersModel.GetRomanceInterestCharacterIds();

            foreach (var id in ids)
            {
                CharacterConfig character = config.Characters.GetCharacterConfig(id);

                var sprite = resManager.LoadSpriteFromAtlas(character.characterHappySpritePath);

                var data = new GestureCharacterViewData
                {
                    sprite = sprite,
                };

                data.resourceData = new List<ResourceViewData>();
                
                // The relationship reward is added first: relationshipRewards 5 plus one reward of
                // value 10 gives the texts +5 and then +10.
                var resViewData =  new ResourceViewData
                {
                    sprite = character.relationShipPoints.sprite,
                    text = "+" + gestureConfig.relationshipRewards
                };
                
                data.resourceData.Add(resViewData);
                
                    
                // RewardResources searches the conversation and copies its array again for every
                // character in the outer loop.
                foreach (var t in gestureConfig.RewardResources)
                {

                    var resVData = new ResourceViewData
                    {
                        sprite = t.resource.sprite,
                        text = "+" + t.Value
                    };

                    data.resourceData.Add(resVData);
                }

                farmCharacterViewDataList.Add(data);
            }
            return farmCharacterViewDataList;
        }

        [Inject]
        private FenbeVex.ResourcesEngine.IResourceManager resManager;

        [Inject]
        private IResourceUtils resUtils;

        private GestureConfig gestureConfig;
    }
}
