/*
 * Keeps per-character romance data that Newtonsoft.Json can serialize: a map from character id to
 * CharacterModel, and a separate ordered list of the ids currently counted as romance interests.
 * AddNewCharacterId must run before most setters are used for an id, because they throw when the
 * id has no entry, while getters fall back to 0, false, None or -1. Wait and cooldown timestamps
 * are compared against the injected time provider's current timestamp to answer time-left and
 * in-period questions. Changes to a date conversation's state are announced through
 * romanceDateConversationStateEvent, and Clone copies the data but not the time provider or any
 * event subscribers.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.RomanceSystem;
using FenbeVex.Utilities;
using Newtonsoft.Json;

namespace FenbeVex.Game.Characters
{
    public class CharactersModel : ICloneable<CharactersModel>, Injectable, IModel
    {
        /// <summary>
        /// Holds every id ever passed to AddNewCharacterId; nothing in this class removes entries,
        /// which is what HasBeenRomanceInterestCharacter relies on.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        private Dictionary<string, CharacterModel> characterModels = new Dictionary<string, CharacterModel>();

        /// <summary>
        /// Ids currently treated as romance interests, kept free of duplicates by
        /// AddRomanceInterestCharacterId; an id can sit here without having an entry in
        /// characterModels.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        private List<string> romanceInterestCharacterIds = new List<string>();
        
        /// <summary>
        /// Carries no JsonProperty attribute and is not copied by Clone, so a clone must be
        /// injected before any time-left or in-period method is called on it.
        /// </summary>
        [Inject]
        private ITimeProvider timeProvider;
        
        /// <summary>
        /// Arguments are character id, conversation id and new state; the bulk reset overloads pass
        /// 0 as the conversation id.
        /// </summary>
        public event Action<string, int, RomanceDateConversationState> romanceDateConversationStateEvent;
        
        /// <summary>
        /// Covers every id in characterModels, including ids no longer in the romance interest
        /// list.
        /// </summary>
        public string[] GetCharacterIds()
        {
            return characterModels.Keys.ToArray();
        }
        
        /// <summary>
        /// Unknown ids read as 0 instead of throwing, while the matching setter below throws, so
        /// reads and writes behave differently for ids never added.
        /// </summary>
        public int GetRelationshipPointsAtLastBreakup(string characterId)
        {
            if(characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.RelationshipPointsAtLastBreakup;
            }
            return 0;
        }
        
        /// <summary>
        /// Throws a plain Exception for ids never passed to AddNewCharacterId, so callers must add
        /// the id first.
        /// </summary>
        public void SetRelationshipPointsAtLastBreakup(string characterId, int value)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].RelationshipPointsAtLastBreakup = value;
            }
            else
            {
                throw new Exception(characterId + " is not added yet.");
            }
        }
        
        public int GetRelationshipLevelAtLastBreakup(string characterId)
        {
            if(characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.RelationshipLevelAtLastBreakup;
            }
            return 0;
        }
        
        public void SetRelationshipLevelAtLastBreakup(string characterId, int value)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].RelationshipLevelAtLastBreakup = value;
            }
            else
            {
                throw new Exception(characterId + " is not added yet.");
            }
        }

        public int GetRomanceBreakupCount(string characterId)
        {
            if(characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.RomanceBreakupCount;
            }
            return 0;
        }

        /// <summary>
        /// Unlike most setters, this one and SetIsLevelUpHappened silently ignore an unknown id.
        /// </summary>
        public void AddToRomanceBreakupCount(string characterId)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].RomanceBreakupCount += 1;
            }
        }
        
        public bool GetIsRomanceScandalActive(string characterId)
        {
            if(characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.IsRomanceScandalActive;
            }
            return false;
        }
        
        public void SetIsRomanceScandalActive(string characterId, bool value)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].IsRomanceScandalActive = value;
            }
            else
            {
                throw new Exception(characterId + " is not added yet.");
            }
        }

        public bool GetIsLevelUpHappened(string characterId)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.IsLevelUpHappened;
            }
            return false;
        }
        
        public void SetIsLevelUpHappened(string characterId, bool value)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].IsLevelUpHappened = value;
            }
        }

        /// <summary>
        /// Unknown ids read as None.
        /// </summary>
        public CharacterRomanceState GetRomanceState(string characterId)
        {
            if(characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.RomanceState;
            }
            
            return CharacterRomanceState.None;
        }
        
        /// <summary>
        /// Scans the interest list in insertion order and returns the first id whose state matches,
        /// or null. An id listed there but missing from characterModels reads as None, so a search
        /// for None can return it.
        /// </summary>
        public string GetAnyCharacterIdInState(CharacterRomanceState state)
        {
            foreach (var id in romanceInterestCharacterIds)
            {
                var characterState = GetRomanceState(id);
                if (characterState == state)
                {
                    return id;
                }
            }
            
            return null;
        }
        
        public void SetRomanceState(string characterId, CharacterRomanceState value)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].RomanceState = value;
            }
            else
            {
                throw new Exception(characterId + " is not added yet.");
            }
        }
        
        public bool IsRomanceInterestCharacter(string id)
        {
            return romanceInterestCharacterIds.Contains(id);
        }
        
        /// <summary>
        /// Checks characterModels rather than the interest list, so an id removed by
        /// RemoveRomanceInterestCharacterId still counts.
        /// </summary>
        public bool HasBeenRomanceInterestCharacter(string id)
        {
            return characterModels.ContainsKey(id);
        }
        
        public string[] GetRomanceInterestCharacterIds()
        {
            return romanceInterestCharacterIds.ToArray();
        }

        /// <summary>
        /// Passing an id that already exists keeps its current CharacterModel and does not reset
        /// it.
        /// </summary>
        public void AddNewCharacterId(string id)
        {
            if(!characterModels.ContainsKey(id))
            {
                var characterModel = new CharacterModel();
                characterModels.Add(id, characterModel);
            }
        }

        /// <summary>
        /// Only updates the list; the id still needs AddNewCharacterId before its throwing setters
        /// can be used.
        /// </summary>
        public void AddRomanceInterestCharacterId(string id)
        {
            if(!romanceInterestCharacterIds.Contains(id))
            {
                romanceInterestCharacterIds.Add(id);
            }
        }
        
        /// <summary>
        /// Leaves the id's CharacterModel in place, so its timestamps and counters survive removal.
        /// </summary>
        public void RemoveRomanceInterestCharacterId(string id)
        {
            if(romanceInterestCharacterIds.Contains(id))
            {
                romanceInterestCharacterIds.Remove(id);
            }
        }
        
        /// <summary>
        /// Cooldown timestamp minus now: positive while the cooldown runs, zero or negative once it
        /// has ended. For example, a stamp of 500 at now 400 gives 100.
        /// </summary>
        public int GetRomanceCoolDownTimeLeft(string characterId)
        {
            var cooldownTimeStamp = GetRomanceCooldownTimeStamp(characterId);
            // An unknown id gives -1 minus now, which is negative for any non-negative current
            // timestamp.
            var cooldownTimeLeftInSeconds = cooldownTimeStamp - timeProvider.Timestamp;
            return cooldownTimeLeftInSeconds;
        }
        
        public int GetRomanceWaitTimeLeft(string characterId)
        {
            var waitTimeStamp = GetRomanceWaitTimeStamp(characterId);
            var waitTimeLeftInSeconds = waitTimeStamp - timeProvider.Timestamp;
            return waitTimeLeftInSeconds;
        }

        /// <summary>
        /// The date ends at the wait timestamp plus the given duration; for example, wait 1000 and
        /// duration 300 at now 1100 give 200 left.
        /// </summary>
        public int GetRomanceEndTimeLeft(string characterId, int romanceDateDuration)
        {
            var romanceEndTimeStamp = GetRomanceWaitTimeStamp(characterId) + romanceDateDuration;
            var romanceEndTimeLeftInSeconds = romanceEndTimeStamp - timeProvider.Timestamp;
            return romanceEndTimeLeftInSeconds;
        }
        
        /// <summary>
        /// True if either timestamp is strictly in the future; checking cooldown first only returns
        /// early, and the answer is the same in either order.
        /// </summary>
        public bool IsCharacterInWaitTimeOrCooldown(string characterId)
        {
            // check cooldown
            var cooldownTimeLeft = GetRomanceCoolDownTimeLeft(characterId);
            if (cooldownTimeLeft > 0)
            {
                return true;
            }
            
            // check wait time
            var waitTimeLeft = GetRomanceWaitTimeLeft(characterId);
            if (waitTimeLeft > 0)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Reads only the wait timestamp and returns true while now is at or before it. Wait 1000
        /// gives true at 1000 and false at 1001, whereas IsCharacterInWaitTimeOrCooldown already
        /// treats now 1000 as outside the wait.
        /// </summary>
        public bool IsCharacterInCooldown(string characterId)
        {
            var timestamp = timeProvider.Timestamp;
            var waitTimeStamp = GetRomanceWaitTimeStamp(characterId);
            // current time is past waiting time, so it's not a waiting period anymore
            if (timestamp > waitTimeStamp)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// True only once now is strictly past wait plus duration: wait 1000 and duration 300 give
        /// false at 1300 and true at 1301, which is when GetRomanceEndTimeLeft turns negative.
        /// </summary>
        public bool IsCharacterDateTimeIsPassed(string characterId, int romanceDateDuration)
        {
            var waitTimeStamp = GetRomanceWaitTimeStamp(characterId);
            var timestamp = timeProvider.Timestamp;
            if (timestamp > waitTimeStamp + romanceDateDuration)
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Lazy iterator over all characterModels, interest or not; adding an id to characterModels
        /// while a caller is still enumerating makes the dictionary enumeration throw.
        /// </summary>
        public IEnumerable<string> GetCharacterIdsInRomanceState(FenbeVex.RomanceSystem.CharacterRomanceState state)
        {
            foreach (var characterModel in characterModels)
            {
                if (characterModel.Value.RomanceState == state)
                {
                    yield return characterModel.Key;
                }
            }
        }
        
        /// <summary>
        /// Also lazy; yields nothing for an unknown id, and otherwise yields conversation ids in
        /// the dictionary's enumeration order.
        /// </summary>
        public IEnumerable<int> GetRomanceconversationsInState(string characterId, RomanceDateConversationState state)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                foreach (var conversationPair in characterModel.RomanceDateConversationModels)
                {
                    if (conversationPair.Value.romanceDateConversationState == state)
                    {
                        yield return conversationPair.Key;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns -1 for unknown ids, which every time-left calculation here treats as a time
        /// already past.
        /// </summary>
        public int GetRomanceCooldownTimeStamp(string characterId)
        {
            if(characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.RomanceCooldownTimeStamp;
            }
            return -1;
        }
        
        public void SetRomanceCooldownTimeStamp(string characterId, int timeStamp)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].RomanceCooldownTimeStamp = timeStamp;
            }
            else
            {
                throw new Exception(characterId + " is not added yet.");
            }
        }

        public int GetRomanceWaitTimeStamp(string characterId)
        {
            if(characterModels.TryGetValue(characterId, out var characterModel))
            {
                return characterModel.RomanceWaitTimeStamp;
            }
            return -1;
        }
        
        public void SetRomanceWaitTimeStamp(string characterId, int timeStamp)
        {
            if (characterModels.ContainsKey(characterId))
            {
                characterModels[characterId].RomanceWaitTimeStamp = timeStamp;
            }
            else
            {
                throw new Exception(characterId + " is not added yet.");
            }
        }

        /// <summary>
        /// Resets every stored conversation but keeps the entries, so their collect counts survive;
        /// the event is raised once with conversation id 0 instead of once per conversation.
        /// </summary>
        public void ResetRomanceConversationStates(string characterId)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                foreach (var conversationState in characterModel.RomanceDateConversationModels.Values)
                {
                    conversationState.romanceDateConversationState = RomanceDateConversationState.None;
                }
                
                romanceDateConversationStateEvent.Dispatch(characterId, 0, RomanceDateConversationState.None);
            }
        }
        
        /// <summary>
        /// Each listed id must already have an entry, because the indexer is used without a lookup
        /// check; a single event with id 0 follows the whole batch.
        /// </summary>
        public void ResetRomanceConversationStates(string characterId, int[] conversationIds)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                foreach (var conversationId in conversationIds)
                {
                    characterModel.RomanceDateConversationModels[conversationId].romanceDateConversationState = RomanceDateConversationState.None;
                }
                
                romanceDateConversationStateEvent.Dispatch(characterId, 0, RomanceDateConversationState.None);
            }
        }
        
        /// <summary>
        /// The conversation entry must already exist; here the event carries the real conversation
        /// id.
        /// </summary>
        public void ResetRomanceConversationStates(string characterId, int conversationId)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                characterModel.RomanceDateConversationModels[conversationId].romanceDateConversationState = RomanceDateConversationState.None;
                romanceDateConversationStateEvent.Dispatch(characterId, conversationId, RomanceDateConversationState.None);
            }
        }

        /// <summary>
        /// Creates the conversation entry on first use, so this is how new conversation ids enter a
        /// character's map; for an unknown character nothing changes and no event is raised.
        /// </summary>
        public void SetRomanceConversationState(string characterId, int id, RomanceDateConversationState state)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                if (characterModel.RomanceDateConversationModels.TryGetValue(id, out var conversationState))
                {
                    conversationState.romanceDateConversationState = state;
                }
                else
                {
                    characterModel.RomanceDateConversationModels.Add(id, new RomanceDateConversationModel
                    {
                        romanceDateConversationState = state
                    });
                }
                
                romanceDateConversationStateEvent.Dispatch(characterId, id, state);
            }
        }

        /// <summary>
        /// Returns 0 when either the character or the conversation is missing.
        /// </summary>
        public int GetRomanceConversationCollectCount(string characterId, int id)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel)
                && characterModel.RomanceDateConversationModels.TryGetValue(id, out var conversationState))
            {
                return conversationState.collectCount;
            }
            
            return 0;
        }
        
        /// <summary>
        /// Only counts conversations that already exist, so SetRomanceConversationState must have
        /// created the entry first.
        /// </summary>
        public void AddToRomanceConversationCollectCount(string characterId, int id)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                if (characterModel.RomanceDateConversationModels.TryGetValue(id, out var conversationState))
                {
                    conversationState.collectCount++;
                }
            }
        }
        
        public RomanceDateConversationState GetRomanceConversationState(string characterId, int id)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel)
                && characterModel.RomanceDateConversationModels.TryGetValue(id, out var conversationState))
            {
                return conversationState.romanceDateConversationState;
            }
            
            return RomanceDateConversationState.None;
        }
        
        /// <summary>
        /// Returns the first matching conversation in dictionary enumeration order, or -1 when none
        /// matches or the character is unknown.
        /// </summary>
        public int GetRomanceDateConversationIdInState(string characterId, RomanceDateConversationState state)
        {
            if (characterModels.TryGetValue(characterId, out var characterModel))
            {
                foreach (var conversationPair in characterModel.RomanceDateConversationModels)
                {
                    var conversation = conversationPair.Value;
                    if (conversation.romanceDateConversationState == state)
                    {
                        return conversationPair.Key;
                    }
                }
            }
            
            return -1;
        }

        public Dictionary<string, int> GetCharacterAndConversationIdsInState(RomanceDateConversationState state, bool checkWaitTime)
        {
            return GetCharacterAndConversationIdsInState(new[] {state}, checkWaitTime);
        }
        
        /// <summary>
        /// Builds a map from character id to one conversation id that matches any of the states;
        /// characters without a match get no key.
        /// </summary>
        public Dictionary<string, int> GetCharacterAndConversationIdsInState(RomanceDateConversationState[] states, bool checkWaitTime)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            foreach (var characterModelPair in characterModels)
            {
                var characterModel = characterModelPair.Value;
                var characterId = characterModelPair.Key;

                if (checkWaitTime)
                {
                    // Relies on GetRomanceWaitTimeLeft, so a wait ending exactly now (0 left) is
                    // not skipped.
                    var waitTimeLeft = GetRomanceWaitTimeLeft(characterId);
                    if (waitTimeLeft > 0)
                    {
                        // still waiting, so no conversation is achievable
                        continue;
                    }
                }
                
                // so, we're not in wait time
                foreach (var state in states)
                {
                    // States are checked in array order and a later match overwrites an earlier
                    // one: with states [A, B], conversation 3 in A and 5 in B, the character maps
                    // to 5.
                    var conversationId = characterModel.GetRomanceDateConversationIdInSate(state);
                    if (conversationId != -1)
                    {
                        dict[characterId] = conversationId;
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Each entry gets the result of its CharacterModel.Clone rather than the original
        /// reference; timeProvider and event subscribers stay unset on the new object.
        /// </summary>
        public CharactersModel Clone()
        {
            var clone = new CharactersModel();
            clone.characterModels = new Dictionary<string, CharacterModel>();
            foreach (var characterModel in characterModels)
            {
                var charModelClone = characterModel.Value.Clone();
                clone.characterModels.Add(characterModel.Key, charModelClone);
            }
            clone.romanceInterestCharacterIds = romanceInterestCharacterIds.CloneSimpleList();
            return clone;
        }
    }
}
