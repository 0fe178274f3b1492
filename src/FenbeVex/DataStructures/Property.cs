/*
 * Key/value pair whose setters strip every character outside fixed regex character classes, so
 * both fields hold only cleaned text. IsValid and ToPropertyString read those cleaned fields.
 */
using System;
using System.Text.RegularExpressions;

namespace FenbeVex.DataStructures
{
    public class Property<K, V>
    {
        public static string AllowedKeyCharacters = "[^a-zA-Z0-9._-]";
        public static string AllowedCharacters = "[^a-zA-Z0-9'#*.,-_:;?!\\§$%&/()=[\\]ß@ ]";

        internal string key;
        internal string value;

        public Property(string key, string value)
        {
            Key = key; // assignment through property does RegEx stripping
            Value = value; // assignment through property does RegEx stripping
        }

        public string Key
        {
            get { return key; }
            // Keeps only ASCII letters, digits, '.', '_' and '-': "my key!" becomes "mykey".
            set { key = Regex.Replace(value, AllowedKeyCharacters, string.Empty).Replace("\n", string.Empty); }
        }

        public string Value
        {
            get { return value; }
            set { this.value = Regex.Replace(value, AllowedCharacters, string.Empty).Replace("\r\n", " ").Replace("\n", " ").Replace("\r", string.Empty); }
        }

        /// <summary>
        /// False when either field is null or empty, including when every character was stripped.
        /// </summary>
        public bool IsValid()
        {
            return key != null && key.Length > 0 && value != null && value.Length > 0;
        }

        public string ToPropertyString()
        {
            return string.Format("{0}={1}", key, value);
        }
    }
}
