/*
 * Configuration tree for one romance character: intro and chat conversation lists plus an ordered
 * array of levels. Each level holds date conversations, and each of those has an id, a disable
 * flag, a type, resource conditions, a location and pairs of call-to-date and date conversations.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Models;
using System;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceCharacterConfig : LanveTor
    {
        public CharacterConfig character;
        public Conversation[] romanceIntroConversations;
        public Conversation[] romanceChatConversations;
        public RomanceLevel[] romanceLevels;
    }

    /// <summary>
    /// Marked serializable so the nested level, date and collection classes can be stored inside
    /// the config's arrays.
    /// </summary>
    [Serializable]
    public class RomanceLevel
    {
        public RomanceDateConversation[] romanceDateConversations;
    }

    [Serializable]
    public class RomanceDateConversation
    {
        public string id;
        public bool disable;
        public RomanceDateConversationType dateConversationType;
        public GameResourceCondition[] resourceConditions;
        public LocationConfig location;
        public DateConversationCollection[] dateConversationCollections;
    }

    [Serializable]
    public class DateConversationCollection
    {
        public Conversation callToDateConversation;
        public Conversation dateConversation;
    }
}
