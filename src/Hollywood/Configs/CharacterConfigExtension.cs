/*
 * Finds a character's bundle name from the resource manager's asset info. If there is none, it
 * builds a name from the character's name.
 */
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Configs;
using System;
using FenbeVex.ResourcesEngine;
using UnityEngine;

namespace Hollywood.Configs
{
    public static class CharacterConfigExtension
    {
        public static string GetCharacterBundleName(this CharacterConfig character, IResourceManager resourceManager)
        {
            var assetInfo = resourceManager.GetAssetInfo(character.characterPrefabName);
            if (assetInfo != null)
                return assetInfo.bundleName;
            else
            {
                // The name needs at least one underscore, or splits[1] throws. For "Npc_Guard" the
                // result is prefix + "guard" + extension.
                var splits = character.name.Split('_');
                var bundleName = AssetsLoadingConsts.CHARACTER_BUNDLE_PREF + (splits[1].ToLower()) + AssetsLoadingConsts.BUNDLE_EXTENTION;
                return bundleName;
            }
        }
    }
}
