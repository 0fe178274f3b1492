/*
 * Declares localized text lookup by key, with Init taking a messages string. It also covers
 * replacements, name and regular-expression mappings, and a check for whether a key exists.
 */
using System.Collections.Generic;

namespace FenbeVex.Localization
{
    public interface ILocalizationManager
    {
        string this[string key] { get; }
        string Get(string key);
        /// <summary>
        /// replaces is a params array, so callers may pass zero or more key-value pairs.
        /// </summary>
        string Get(string key, params KeyValuePair<string, string>[] replaces);
        void Init(string messages);
        void AddReplacement(string from, string to);
        bool Has(string textKey);
        void AddNameMapping(NameMappingConfig mapping);
        void AddRegExpMapping(NameMappingConfig mapping);
        string ReplaceRegExp(string input);
    }
}
