/*
 * Looks up translated strings by key and post-processes them with plain-text substitutions and
 * regular-expression rewrites. Init parses a flat JSON key/value document into the message table
 * for the single language code held in currentLanguage. Get returns the stored text, or the key
 * itself when it is absent, after applying the name mapping and then the global placeholder
 * replacements. The static extensions reach the registered manager from any string and return the
 * input unchanged when none can be resolved.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using FenbeVex.IoC;
using FenbeVex.Utilities.Serialization;
using Debug = UnityEngine.Debug;

#endregion

namespace FenbeVex.Localization
{
    public static class LocalizationExtension
    {
        public static string Translate(this string text)
        {
            ILocalizationManager lm;
            // Without a resolvable manager the untranslated key is returned as is.
            if (!InjectableExtensions.TryToResolve<ILocalizationManager>(out lm))
            {
                return text;
            }

            return lm.Get(text);
        }

        public static string ReplaceRegExp(this string text)
        {
            ILocalizationManager lm;
            if (!InjectableExtensions.TryToResolve<ILocalizationManager>(out lm))
            {
                return text;
            }

            return lm.ReplaceRegExp(text);
        }
    }


    public class LocalizationManager : ILocalizationManager, Injectable
    {
        /// <summary>
        /// Keyed by language code; Init only ever fills the entry for currentLanguage, "en".
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> messagesAllLanguages;
        private Dictionary<string, string> currentMessages;
        private Dictionary<string, string> replacements;
        private Dictionary<string, string> namesMapping;
        private List<MappingRegex> regExpMapping;

        private class MappingRegex
        {
            public MappingEntry entry;
            public Regex regEx;

            public MappingRegex(MappingEntry entry, Regex regEx)
            {
                this.entry = entry;
                this.regEx = regEx;
            }
        }

        private string currentLanguage = "en";

        public LocalizationManager()
        {
            messagesAllLanguages = new Dictionary<string, Dictionary<string, string>>();
            replacements = new Dictionary<string, string>();
            currentMessages = new Dictionary<string, string>();
            namesMapping = new Dictionary<string, string>();
            regExpMapping = new List<MappingRegex>();
        }


        /// <summary>
        /// A null `to` removes an existing replacement without adding a new one; calling again with
        /// the same key overwrites the old value.
        /// </summary>
        public void AddReplacement(string from, string to)
        {
            ValidateReplacementKey(from);

            if (replacements.ContainsKey(from))
            {
                replacements.Remove(from);
            }

            if (to != null)
            {
                replacements.Add(from, to);
            }
        }

        private void ValidateReplacementKey(string from)
        {
            // Keys must look like "{name}"; any other form throws, so a malformed placeholder
            // fails at once instead of silently never matching.
            if (!from.StartsWith("{") || !from.EndsWith("}"))
            {
                throw new Exception(string.Format("wrong format of replacement parameter from: '{0}'. missing '{{' or '}}'", from));
            }
        }

        public void Init(string messages)
        {
            QuickFlatJsonParser b = new QuickFlatJsonParser();
            var w = Stopwatch.StartNew();
            Dictionary<string, string> mm = b.ParseKeyValueDictionary(messages);
            w.Stop();
            Console.WriteLine("[LocalizationManager] Json Parser ({0}): {1} ms", mm.Count, w.ElapsedMilliseconds);

            // Dictionary.Add throws if Init runs twice for the same language.
            messagesAllLanguages.Add(currentLanguage, mm);
            // currentMessages now refers to the same dictionary that is stored for the language,
            // so later Add calls also change that stored table.
            messagesAllLanguages.TryGetValue(currentLanguage, out currentMessages);
        }


        public string this[string key]
        {
            get { return Get(key); }
        }

        public string Get(string key)
        {
            string current = key;
            // With a null key, or before Init, the key comes back untouched.
            if (currentMessages != null && key != null)
            {
                if (!currentMessages.TryGetValue(key, out current))
                {
                    current = key;
                }

                // Name mapping runs before placeholders; e.g. the message "Hi {player}" with
                // replacement {player}→"Ann" returns "Hi Ann".
                foreach (var lFix in this.namesMapping)
                {
                    current = current.Replace(lFix.Key, lFix.Value);
                }

                foreach (var replace in this.replacements)
                {
                    current = current.Replace(replace.Key, replace.Value);
                }
            }

            return current;
        }

        public string ReplaceRegExp(string input)
        {
            foreach (MappingRegex m in this.regExpMapping)
            {
                // Each pattern runs on the output of the previous one, in list order; the
                // replacement value may use Regex group references such as $1.
                input = m.regEx.Replace(input, m.entry.value);
            }

            return input;
        }

        public string Get(string key, params KeyValuePair<string, string>[] replaces)
        {
            string current = Get(key);
            // These per-call pairs run after the global replacements, so a placeholder that also
            // has a global replacement is already substituted and the per-call value has nothing
            // left to replace.
            foreach (KeyValuePair<string, string> kvPair in replaces)
            {
                ValidateReplacementKey(kvPair.Key);

                current = current.Replace(kvPair.Key, kvPair.Value);
            }
            return current;
        }


        public bool Has(string key)
        {
            // A null key reports false instead of throwing.
            return key == null ? false : currentMessages.ContainsKey(key);
        }

        public void AddNameMapping(NameMappingConfig mapping)
        {
            // Replaces any earlier mapping rather than merging with it; duplicate keys in the list
            // make Dictionary.Add throw.
            namesMapping = new Dictionary<string, string>();
            foreach (var entry in mapping.list)
            {
                if (!string.IsNullOrEmpty(entry.key) && !string.IsNullOrEmpty(entry.value))
                {
                    namesMapping.Add(entry.key, entry.value);
                }
            }
        }

        public void AddRegExpMapping(NameMappingConfig mapping)
        {
            regExpMapping = new List<MappingRegex>();
            foreach (MappingEntry entry in mapping.list)
            {
                if (!string.IsNullOrEmpty(entry.key) && !string.IsNullOrEmpty(entry.value))
                {
                    try
                    {
                        // Patterns match case-insensitively; a pattern that fails to compile is
                        // logged and skipped, and the rest are still added.
                        Regex regEx = new Regex(entry.key, RegexOptions.IgnoreCase);
                        regExpMapping.Add(new MappingRegex(entry, regEx));
                    }
                    catch (Exception ex)
                    {
                        Debug.LogFormat("[LocalizationManager] Can't parse the regular exception '{0}': {1}", entry.key, ex.Message);
                    }
                }
            }
        }

        public void Add(string key, string value)
        {
            string current;


            // Adding a key that already exists throws, and the message includes the stored value.
            if (this.currentMessages.TryGetValue(key, out current))
            {
                throw new Exception(string.Format("key {0} is already present with value {1}", key, current));
            }

            currentMessages.Add(key, value);
        }
    }
}
