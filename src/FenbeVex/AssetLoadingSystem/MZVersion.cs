/*
 * Holds a dotted version string and compares it with another version numerically, part by part, so
 * that "1.10" ranks above "1.9". GetAppVersion builds a version from Application.version,
 * optionally cut to three parts. IsHigherThan and IsEqual both go through Compare.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// A version "a.b.c.d" compared part by part as numbers (a missing part counts as 0); MzAssetUrl names
    /// the mzassets.json of an OTA asset version.
    /// </summary>
    public class MZVersion
    {
        public string Number;
        public string MzAssetUrl;

        /// <summary>
        /// The first three parts: "1.2.3.40" gives "1.2.3".
        /// </summary>
        [JsonIgnore]
        public string NumberSimple
        {
            get
            {
                string[] parts = Number.Split('.');
                // Math.Min keeps a version with fewer than three parts whole: "1.2" stays "1.2".
                return string.Join(".", parts, 0, Math.Min(3, parts.Length));
            }
        }

        /// <summary>
        /// An empty number is version "0".
        /// </summary>
        public void Init(string number)
        {
            Number = string.IsNullOrEmpty(number) ? "0" : number;
        }

        public static MZVersion GetAppVersion(bool simple)
        {
            MZVersion version = new MZVersion();
            version.Init(Application.version);
            if (simple)
            {
                version.Init(version.NumberSimple);
            }
            return version;
        }

        public bool IsHigherThan(MZVersion other)
        {
            return IsHigherThan(other.Number);
        }

        public bool IsHigherThan(string number)
        {
            return Compare(number) > 0;
        }

        public bool IsEqual(MZVersion other)
        {
            return IsEqual(other.Number);
        }

        public bool IsEqual(string number)
        {
            return Compare(number) == 0;
        }

        private int Compare(string number)
        {
            string[] mine = Number.Split('.');
            // A null argument compares as "0"; Number itself must already be set, by Init or by
            // deserialization.
            string[] theirs = (number ?? "0").Split('.');
            // Runs over the longer of the two versions, so "1.2" and "1.2.0" are equal, and
            // "1.2.1" is higher than "1.2".
            for (int i = 0; i < Math.Max(mine.Length, theirs.Length); i++)
            {
                int result = Part(mine, i).CompareTo(Part(theirs, i));
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        private static int Part(string[] parts, int index)
        {
            int value;
            // Missing parts and non-numeric parts both read as 0, so "1.2.beta" equals "1.2".
            return index < parts.Length && int.TryParse(parts[index], out value) ? value : 0;
        }
    }
}
