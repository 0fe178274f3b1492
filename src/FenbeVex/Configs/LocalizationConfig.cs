/*
 * Groups the localization inputs: a messages text asset and two name mapping configs, one plain
 * and one for regular expressions.
 */
using FenbeVex.Localization;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

namespace FenbeVex.Configs
{
    public class LocalizationConfig : LanveTor
    {
        public TextAsset Messages;
        public NameMappingConfig NameMapping;
        public NameMappingConfig RegExpMapping;
    }
}
