/*
 * Data types for the name and regex mapping configuration: key/value pairs, two colors, and
 * characters and locations listed as excluded.
 */
#region

using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.LocationSystem;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

#endregion


namespace FenbeVex.Localization
{
    [System.Serializable]
    public class MappingEntry
    {
        /// <summary>
        /// Treated as plain search text by AddNameMapping and as a regex pattern by
        /// AddRegExpMapping.
        /// </summary>
        public string key;
        public string value;
    }

    public class NameMappingConfig : LanveTor
    {
        public List<MappingEntry> list;
        public Color32 locationsColor;
        public Color32 charactersColor;
        public CharacterConfig[] excludedCharacters;
        public LocationConfig[] excludedLocations;
    }
}
