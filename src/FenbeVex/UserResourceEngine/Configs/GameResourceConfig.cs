/*
 * Data for one game resource: its id and type, plus visuals and text that are excluded from JSON.
 * Three rule properties derived from type decide whether the resource may be used in a
 * transaction, may drop to zero, or may show a drop item. IsReference makes Newtonsoft write one
 * shared config once and refer to it elsewhere.
 */
using FenbeVex.Core.Utilities.Bridge;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.UserResourceEngine.Configs
{
    [JsonObject(IsReference = true)]
    public class GameResourceConfig : LanveTor
    {
        public GameResourceType type;

        // use enum as target as it is easier to handle from code
        public int id;

        // this sprite is cropped version from the normal sprite, better to use in drop Item system  
        [JsonIgnore]
        public Sprite dropItemSprite;
        [JsonIgnore]
        public Sprite sprite;

        [JsonIgnore]
        public Material material;

        [JsonIgnore]
        public Vector2 nativeSize;

        [JsonIgnore]
        public Color textColor = Color.white;

        [JsonIgnore]
        public Sprite shopButtonImage;

        [JsonIgnore]
        public string resourceName;

        [JsonIgnore]
        public string description;

        /// <summary>
        /// False only for the three level types, so plain point and currency types may run as
        /// transactions.
        /// </summary>
        [JsonIgnore] public bool CanRunAsTransaction => !(type == GameResourceType.ExperienceLevel || type == GameResourceType.RelationshipLevel || type == GameResourceType.FollowerLevel);

        /// <summary>
        /// Only RelationshipPoints returns true; every other type returns false.
        /// </summary>
        [JsonIgnore] public bool CanBeReducedToZero => type == GameResourceType.RelationshipPoints;

        public bool CanShowDropItem()
        {
            // Seven types show a drop item; any other type, including the level types, falls
            // through to false.
            switch (type)
            {
                case GameResourceType.Generic:
                case GameResourceType.Energy:
                case GameResourceType.ExperiencePoints:
                case GameResourceType.QuestTaskPoints:
                case GameResourceType.Clue:
                case GameResourceType.RelationshipPoints:
                case GameResourceType.FollowerPoints:
                    return true;
            }

            return false;
        }
    }
}
