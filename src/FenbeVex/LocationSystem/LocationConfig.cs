/*
 * Serializable description of one location: its scene, display and navigation names, lock and
 * visibility flags, audio and artwork, links to its street and house, and the resources needed to
 * buy it or given as a reward. Sprites, audio clips, the description and the character are
 * excluded from Json.NET serialization, so only the plain fields survive a JSON round trip.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.SceneSystem;
using FenbeVex.UserResourceEngine.Models;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.LocationSystem
{
    [System.Serializable]
    public class LocationConfig : LanveTor
    {
        /// <summary>
        /// A location's identity is its scene name, and id and SceneName both return it. Two
        /// configs for the same scene therefore compare equal in Equals.
        /// </summary>
        public string id => sceneName;

        public string SceneName => sceneName;

        public string sceneName;
        public SceneType sceneType;
        public string locationName;
        public string locationNavigationName;
        public string locationNavigationNamePrefix;
        [JsonIgnore]
        public string locationDescription;
        [JsonIgnore]
        public Sprite iconSprite;
        [JsonIgnore]
        public Sprite previewSprite;
        [JsonIgnore]
        public QuestCharacter userCharacter;
        public bool hideCharacter;
        public bool locked;
        public bool forceUnlock;
        public bool enabled = true;
        public bool outdoor;
        public bool useDifferentNameOnStreet;
        
        public string differentNameOnStreet;

        public bool hide;
        public bool forceHideForOldPlayer;
        public bool dontSaveAsLastScene;
        [JsonIgnore]
        public AudioClip musicClip;
        [JsonIgnore]
        public AudioClip ambientClip;

        public LocationConfig street;
        public HouseConfig house;

        public GameResourceTransaction[] requiredResources;
        public GameResourceTransaction[] rewardResources;

        /// <summary>
        /// Compares by scene name rather than by reference. A null argument throws instead of
        /// returning false.
        /// </summary>
        public bool Equals(LocationConfig location)
        {
            if (location == null)
            {
                throw new System.Exception($"Attempt to compare {this.id} with null");
            }

            return location.id == this.id;
        }
    }
}
