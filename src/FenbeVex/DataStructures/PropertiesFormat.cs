/*
 * Holds key/value pairs in the public properties list and converts between that list and text of
 * key=value lines. The private Parse turns text into Property objects, which clean their key and
 * value on creation; the static Parse writes a list back to text. Lookups, validity checks and
 * duplicate searches all work on the list as it stands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace FenbeVex.DataStructures
{
    public class PropertiesFormat
    {
        public static string[] SIMPLE_LINE_BREAKS = { "\n" };
        public static string[] EXTENDED_LINE_BREAKS = { "\r\n", "\n" };

        public const string COMMENT = "#";

        private static readonly string[] keyValueSeparator = { "=" };
        private string[] lineBreaks = EXTENDED_LINE_BREAKS;

        public List<Property<string, string>> properties;

        private FileInfo fileInfo;

        public PropertiesFormat(string[] lineBreaks)
        {
            this.lineBreaks = lineBreaks;

            properties = new List<Property<string, string>>();
        }

        public DateTime LastWriteTimeUtc { get; private set; }

        /// <summary>
        /// A missing key yields an empty string, which a key with an empty value also gives; use
        /// Has to tell them apart.
        /// </summary>
        public string GetValue(string key)
        {
            var item = Get(key);
            return item == null ? string.Empty : item.Value;
        }

        public bool Has(string key)
        {
            var item = Get(key);
            return item != null;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "true" or "false", ignoring case and surrounding
        /// whitespace; any other value throws FormatException.
        /// </summary>
        public bool GetBool(string key)
        {
            var item = Get(key);
            return Convert.ToBoolean(item.value);
        }

        /// <summary>
        /// List.Find returns the first property with this key, so with duplicate keys the earliest
        /// entry wins. Returns null if none matches.
        /// </summary>
        public Property<string, string> Get(string key)
        {
            return properties.Find(x => x.Key == key);
        }

        private List<Property<string, string>> Parse(string data)
        {
            var properties = new List<Property<string, string>>();

            var lines = data.Split(lineBreaks, StringSplitOptions.None);
            for (var i = 0; i < lines.Length; i++)
            {
                // A line is skipped only when # is its first character, so an indented # line is
                // parsed like any other.
                if (!lines[i].StartsWith(COMMENT))
                {
                    var keyValuePair = lines[i].Split(keyValueSeparator, StringSplitOptions.None);
                    // Lines with no = or with more than one = are dropped. Spaces are stripped
                    // from keys but kept in values: "name = Foo" gives key "name" and value "
                    // Foo". A trailing \r left by SIMPLE_LINE_BREAKS on CRLF text is removed by
                    // the Value setter.
                    if (keyValuePair.Length == 2)
                        properties.Add(new Property<string, string>(keyValuePair[0], keyValuePair[1]));
                }
            }

            return properties;
        }

        /// <summary>
        /// Checks if all the elements are valid
        /// </summary>
        /// <returns><c>true</c>, if all elements are valid, <c>false</c> otherwise.</returns>
        public bool IsValid()
        {
            var invalid = properties.Find(x => !x.IsValid());

            return invalid == null;
        }

        /// <summary>
        /// Returns every entry whose key occurs more than once, grouped by key in order of each
        /// key's first appearance: a=1, b=2, a=3, b=4, c=5 yields a=1, a=3, b=2, b=4.
        /// </summary>
        public static List<Property<string, string>> GetDuplicateEntries(List<Property<string, string>> filtered)
        {
            var duplicates = filtered
                .GroupBy(x => x.Key)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key);

            var allDup = new List<Property<string, string>>();

            foreach (var key in duplicates)
            {
                var elements = filtered.FindAll(x => x.Key == key);
                allDup.AddRange(elements);
            }

            return allDup;
        }

        /// <summary>
        /// Same grouping as GetDuplicateEntries, but by value.
        /// </summary>
        public static List<Property<string, string>> GetDuplicateValues(List<Property<string, string>> filtered)
        {
            var duplicates = filtered
                .GroupBy(x => x.Value)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key);

            var allDup = new List<Property<string, string>>();

            foreach (var value in duplicates)
            {
                var elements = filtered.FindAll(x => x.Value == value);
                allDup.AddRange(elements);
            }

            return allDup;
        }

        public List<Property<string, string>> GetDuplicateEntries()
        {
            var duplicates = properties
                .GroupBy(x => x.Key)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key);

            var allDup = new List<Property<string, string>>();

            foreach (var key in duplicates)
            {
                var elements = properties.FindAll(x => x.Key == key);
                allDup.AddRange(elements);
            }

            return allDup;
        }

        public List<Property<string, string>> GetInvalidEntries()
        {
            return properties.FindAll(x => !x.IsValid());
        }

        /// <summary>
        /// Keys come in list order, with duplicates included.
        /// </summary>
        public List<string> ListKeys()
        {
            var list = new List<string>();

            properties.ForEach(x => {
                list.Add(x.key);
            });

            return list;
        }

        /// <summary>
        /// Null entries are skipped. Each pair becomes one key=value line ending in
        /// Environment.NewLine, written from the stored, already cleaned fields.
        /// </summary>
        public static string Parse(List<Property<string, string>> properties)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i] != null)
                {
                    sb.AppendLine(string.Join("=", new string[] { properties[i].key, properties[i].value }));
                }
            }
            return sb.ToString();
        }
    }
}
