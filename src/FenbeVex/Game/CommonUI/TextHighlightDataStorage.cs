/*
 * Adds rich-text colour to names in a string. Init builds one regex per non-excluded character
 * name (translated), one per non-excluded location name, and one for the translated player-name
 * token when a name is already set. It also listens for the player name being chosen later so that
 * pattern can be added then. Process runs all location patterns and then all character patterns,
 * wrapping each match in a colour tag taken from the name-mapping config. Init must run before
 * Process, because both regex lists are created only there.
 */
using FenbeVex.Configs;
using FenbeVex.Core.UI.Text;
using FenbeVex.IoC;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using UnityEngine;
using Object = System.Object;
using FenbeVex.Game;

namespace FenbeVex.Game.CommonUI
{
    public class TextHighlightDataStorage : Injectable, ITextHighlightDataStorage
    {
        /// <summary>
        /// Example: colour (255,128,0) and text "Park" give
        /// "&lt;color=#FF8000&gt;Park&lt;/color&gt;".
        /// </summary>
        private const string COLOR_LINE = "<color=#{0}>{1}</color>";
        /// <summary>
        /// The possessive forms, with a straight or typographic apostrophe, come before the bare
        /// name, so "Name's" is coloured as a whole. Names are inserted unescaped, so any regex
        /// metacharacters in them act as pattern syntax.
        /// </summary>
        private const string SEARCH_PATTERN_CHARACTERS = "\\b({0}'s|{0}’s|{0})\\b";
        private const string SEARCH_PATTERN_LOCATIONS = "\\b({0})\\b";
        public const string INVALID_CHARACTERS = "\\/\'][{}@#$%^&*()\"|~,;";
        [Inject]
        private UserDataModel userDataModel;
        [Inject]
        private ICharacterCollectionConfig characterCollection;
        [Inject]
        private LocationConfigCollection locationCollection;
        [Inject]
        private NameMappingConfig textMapping;

        private List<Regex> charactersRegex;
        private List<Regex> locationRegex;

        public void Init()
        {
            var characters = characterCollection.characters;
            var locations = locationCollection.locations;
            var excludedCharacters = new HashSet<CharacterConfig>(textMapping.excludedCharacters);
            // A missing excluded-locations list is treated as empty.
            var excludedLocations = textMapping.excludedLocations == null
                ? new HashSet<LocationConfig>()
                : new HashSet<LocationConfig>(textMapping.excludedLocations);
            charactersRegex = new List<Regex>();
            locationRegex = new List<Regex>();

            foreach (var item in characters)
            {
                if (excludedCharacters.Contains(item))
                        continue;
                var regex = new Regex(string.Format(SEARCH_PATTERN_CHARACTERS, item.characterName.Translate()));
                charactersRegex.Add(regex);
            }
            // If no name is set yet, the player pattern is added later by
            // OnPlayerNameSelectedHandler instead.
            if (!string.IsNullOrEmpty(this.userDataModel.PlayerName))
            {
                var playerName = "{PLAYERNAME}".Translate();
                var regex = new Regex(string.Format(SEARCH_PATTERN_CHARACTERS, playerName));
                charactersRegex.Add(regex);
            }
            foreach (var item in locations)
            {
                if (excludedLocations.Contains(item))
                        continue;
                var regex = new Regex(string.Format(SEARCH_PATTERN_LOCATIONS, item.locationName));
                locationRegex.Add(regex);
            }
            // Each raise of the event appends another player-name regex; earlier ones stay in the
            // list.
            userDataModel.OnPlayerNameSelected += OnPlayerNameSelectedHandler;
        }

        private void OnPlayerNameSelectedHandler()
        {
            var playerName = "{PLAYERNAME}".Translate();
            var regex = new Regex(string.Format(SEARCH_PATTERN_CHARACTERS, playerName));
            charactersRegex.Add(regex);
        }

        public string Process(string value)
        {
            // Locations are coloured first. A word matching both sets ends up with the character
            // tag nested inside the location tag, because character patterns also match inside
            // already-wrapped text.
            foreach (var item in locationRegex)
            {
                // The hex colour is recomputed for every match.
                value = item.Replace(value, m => string.Format(COLOR_LINE, colorToHex(textMapping.locationsColor), m));
            }
            foreach (var item in charactersRegex)
            {
                value = item.Replace(value, m => string.Format(COLOR_LINE, colorToHex(textMapping.charactersColor), m));
            }
            return value;
        }

        public static string colorToHex(Color32 color)
        {
            // Each channel becomes two uppercase hex digits and alpha is dropped; (255,128,0,255)
            // gives "FF8000".
            string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
            return hex;
        }

        public static string HighlightText(string value, Color color)
        {
            // The Color is implicitly converted to Color32, so its channels become 0–255 bytes
            // before hex encoding.
            return string.Format(COLOR_LINE, colorToHex(color), value);
        }
    }
}
