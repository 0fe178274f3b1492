/*
 * Adds per-character grind data to the quest store: the chosen quest id, a for-money flag, the
 * selectable quest ids, and maps from ids to timestamps. The two private maps are serialized
 * through JsonProperty. Their accessors tolerate a null map and recreate it on write. Clone copies
 * the records and every map into a new instance.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.QuestEngine.Models
{
    public class GrindQuestsModel : AbstractQuestsModel, ICloneable<GrindQuestsModel>
    {
        [JsonIgnore]
        public IEnumerable<QuestModel> CurrentQuests
        {
            get
            {
                // Yields quests in the Available, Accepted, Active, Finished or Failed state and
                // skips others such as Collected.
                foreach (KeyValuePair<QuestConfig, QuestModel> kvp in quests)
                {
                    switch (kvp.Value.State)
                    {
                        case QuestStateEnum.Available:
                        case QuestStateEnum.Accepted:
                        case QuestStateEnum.Active:
                        case QuestStateEnum.Finished:
                        case QuestStateEnum.Failed:
                            yield return kvp.Value;
                            break;
                    }
                }
            }
        }

        [JsonProperty]
        private Dictionary<string, bool> nextQuestForCharacterForMoney = new Dictionary<string, bool>();

        [JsonProperty]
        private Dictionary<string, int> selectedQuestId = new Dictionary<string, int>();

        public int GetGrindQuestIdByCharacterId(string characterId)
        {
            // Returns -1 when the map is null, and -1 is also the fallback passed to GetOrElse for
            // an unknown character.
            int questId = -1;
            if (selectedQuestId != null)
            {
                questId = selectedQuestId.GetOrElse(characterId, -1);
            }
            return questId;
        }

        public void SetGrindQuestIdForCharacter(string characterId, int questId)
        {
            // A null map is recreated before the write, so the setter works whatever the field
            // holds.
            selectedQuestId = selectedQuestId ?? new Dictionary<string, int>();
            selectedQuestId[characterId] = questId;
        }

        public void SetCharacterGrindQuestForMoney(string characterId, bool v)
        {
            nextQuestForCharacterForMoney = nextQuestForCharacterForMoney ?? new Dictionary<string, bool>();
            nextQuestForCharacterForMoney[characterId] = v;
        }

        public bool GetCharacterGrindQuestForMoney(string characterId)
        {
            bool v = false;
            if (nextQuestForCharacterForMoney != null)
            {
                // A missing character leaves v at the false that TryGetValue assigns.
                nextQuestForCharacterForMoney.TryGetValue(characterId, out v);
            }
            return v;
        }
        
        [JsonProperty]
        public Dictionary<string, List<int>> selectableQuestIds = new Dictionary<string, List<int>>();
        
        public Dictionary<int, int> questsPresentedToUserToTimestamp = new Dictionary<int, int>();
        public Dictionary<int, int> questToCompletedTimestamp = new Dictionary<int, int>();
        public Dictionary<string, int> lastTimeHousewifeCalled = new Dictionary<string, int>();

        public GrindQuestsModel Clone()
        {
            // The clone's quests dictionary starts empty from the constructor, so InitQuestModels
            // has to run on it to rebuild models from the copied records.
            var clone = new GrindQuestsModel();
            clone.questVos = CloneUtils.CloneList(questVos);
            clone.missingConfigs = CloneUtils.CloneList(missingConfigs);
            // A null source map stays null in the clone, as the accessors above
            // allow null.
            clone.nextQuestForCharacterForMoney = nextQuestForCharacterForMoney != null ? new Dictionary<string, bool>(nextQuestForCharacterForMoney) : null;
            clone.selectedQuestId = selectedQuestId != null ? new Dictionary<string, int>(selectedQuestId) : null;
            // Only the dictionary is new here, and each List<int> value is the same instance in
            // the source and the clone.
            clone.selectableQuestIds = new Dictionary<string, List<int>>(selectableQuestIds);
            clone.questsPresentedToUserToTimestamp = new Dictionary<int, int>(questsPresentedToUserToTimestamp);
            clone.questToCompletedTimestamp = new Dictionary<int, int>(questToCompletedTimestamp);
            clone.lastTimeHousewifeCalled = new Dictionary<string, int>(lastTimeHousewifeCalled);

            return clone;
        }
    }
}
