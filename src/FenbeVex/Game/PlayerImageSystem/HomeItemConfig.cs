/*
 * Holds one home item's data and resolves its in-game visuals. Extension methods strip the
 * asset-bundle prefix from PathToInGame and load the result through an IResourceManager, either as
 * a sprite or as a material. IsGearItem reports whether the item carries career gear bonuses.
 * These methods store nothing on the config, so each call asks the resource manager again.
 */
using FenbeVex.Configs;
using FenbeVex.Localization;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;
using FenbeVex.LocationSystem;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.QuestSystem;
using Newtonsoft.Json;
using FenbeVex.UserResourceEngine.Configs;
using System;
using FenbeVex.Game.CareerSystem;
using Hollywood.Configs;
using FenbeVex.ResourcesEngine;

namespace FenbeVex.Game.PlayerImageSystem
{
    public class HomeItemConfig : LanveTor
    {
        /// <summary>
        /// Both keys are format strings where {0} takes the item id, e.g. id "sofa" gives
        /// "homeitem.sofa.title".
        /// </summary>
        [JsonIgnore]
        public const string TITLE_KEY = "homeitem.{0}.title";
        [JsonIgnore]
        public const string DESCRIPTION_KEY = "homeitem.{0}.description";

        public string id;

        public LocalizedString title;
        public LocalizedString description;

        public string ItemType;
        public LocationConfig location;

        [JsonIgnore]
        public Sprite InGame;
        public Material InGameMaterial;

        public Vector2 nativeSize;
        public string PathToInGame;

        /// <summary>
        /// PlayerImageModel.AddItem passes this amount to the resource config's ToTransaction when
        /// the item is bought for the first time.
        /// </summary>
        public int PlayerImageBonus;
        public float offsetX;
        public float offsetY;

        [HideInInspector]
        public CareerGearBonus[] careerGearBonus;
    }

    public static class HomeItemConfigExtensions
    {
        public static Sprite GetSprite(this HomeItemConfig home, IResourceManager resourceManager)
        {
            // The result stays null when the loaded object is neither a Texture2D nor a Sprite, or
            // is null.
            Sprite sprite = null;
            string spritePath = AssetLoadingSystem.AssetsLoadingConsts.RemoveAssetBundleResourcePath(home.PathToInGame);
            var obj = resourceManager.Load<UnityEngine.Object>(spritePath);
            if (obj is Texture2D)
            {
                var texture = (Texture2D)obj;
                // A texture is wrapped in a new sprite covering its full width and height with the
                // pivot at the centre, e.g. a 256x128 texture gives a 256x128 rect.
                sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new UnityEngine.Vector2(0.5f, 0.5f));
            }
            else if (obj is Sprite)
            {
                sprite = obj as Sprite;
            }

            return sprite;
        }

        public static Material GetMaterial(this HomeItemConfig home, IResourceManager resourceManager)
        {
            Material material;
            string spritePath = AssetLoadingSystem.AssetsLoadingConsts.RemoveAssetBundleResourcePath(home.PathToInGame);

            // The path with "Material" appended is tried only when the first load throws; a first
            // load that returns null is returned as it is.
            try
            {
                material = resourceManager.Load<Material>(spritePath);
            }
            catch
            {
                material = resourceManager.Load<Material>(spritePath+"Material");
            }
            return material;
        }

        public static bool IsGearItem(this HomeItemConfig config)
        {
            // Null and empty bonus arrays both count as not gear.
            return config.careerGearBonus != null && config.careerGearBonus.Length > 0;
        }
    }
}
