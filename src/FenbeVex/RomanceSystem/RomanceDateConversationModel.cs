/*
 * Serializable date conversation progress: the conversation state and a collect count. Clone
 * builds a new instance and copies both fields across by assignment.
 */
using System;
using FenbeVex.Core.Patterns.Clone;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    [Serializable]
    public class RomanceDateConversationModel : ICloneable<RomanceDateConversationModel>
    {
        public RomanceDateConversationState romanceDateConversationState;
        public int collectCount;

        public RomanceDateConversationModel Clone()
        {
            var clone = new RomanceDateConversationModel();

            clone.romanceDateConversationState = this.romanceDateConversationState;
            clone.collectCount = this.collectCount;

            return clone;
        }
    }
}
