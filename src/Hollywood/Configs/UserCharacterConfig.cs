/*
 * Ties a quest character to a location, with a hide flag, as a serializable config entry.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using System;

namespace Hollywood.Configs
{
    [Serializable]
    public class UserCharacterConfig : LanveTor
    {
        public LocationConfig location;
        public QuestCharacter questCharacter;
        public bool hide;
    }
}
