using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    using FenbeVex.Utilities;
    /// <summary>
    /// Keeps each character's pool of up to three selectable grind quests and records the order in
    /// which quests were presented.
    /// </summary>
    internal class GrindQuestUpdater : Injectable, IGrindQuestUpdater
    {
        [Inject]
        IQuestUtilities questUtilities;
        [Inject]
        IQuestCollectionConfig questCollection;
        [Inject]
        LocationModel locationModel;


        public bool OneFriendCoopQuest { get; set; }

        public bool UpdateGrindQuest(GrindQuestsModel grindQuests, string characterId)
        {
            var questList = GetQuestListNew(grindQuests, characterId);
            var quest = questList.First();
            if (quest != null)
            {
                var presentedTimes = grindQuests.questsPresentedToUserToTimestamp;
                // The timestamp is a counter, not a clock: the next value is the highest so far
                // plus one. For example, if the highest is 4, this quest gets 5. An empty
                // dictionary starts at 1.
                var timestamp = presentedTimes.Count <= 0 ? 0 : presentedTimes.Max(x => x.Value).Value;
                grindQuests.questsPresentedToUserToTimestamp[quest.id] = timestamp + 1;
                grindQuests.SetGrindQuestIdForCharacter(characterId, quest.id);
                return true;
            }
            else
            {
                // -1 marks that the character has no grind quest.
                grindQuests.SetGrindQuestIdForCharacter(characterId, -1);
                return false;
            }
        }

        /// <summary>
        /// Removes one quest from the character's selectable list. An id that is not in the list,
        /// or a character with no list, is ignored.
        /// </summary>
        public void UpdateSelectableGrindQuests(GrindQuestsModel grindQuests, int questId, string characterId)
        {
            if(grindQuests.selectableQuestIds.TryGetValue(characterId, out var selectableQuestIds))
            {
                var index = selectableQuestIds.IndexOf(questId);
                if(index >= 0 && index < selectableQuestIds.Count) {
                    selectableQuestIds.RemoveAt(index);
                }
            }
        }

        private IList<QuestConfig> GetQuestListNew(GrindQuestsModel grindQuests, string characterId)
        {
            // Only this character's non-coop grind quests are considered.
            var quests = questCollection.GrindQuests.FindAll(x => x.relationshipCharacter.id == characterId && !x.isCoop);

            if (quests.Count == 0)
            {
                return quests;
            }

            // Keeps only the quests whose make-available command can execute.
            quests = quests.FindAll(x => {
                var command = new MakeQuestAvailableCommand(x, grindQuests);
                command.Inject();
                return command.CanExecute;
                });


            var availableQuests = new List<QuestConfig>();

            foreach (var q in quests) {
                var loc = q.GetQuestStateLocation(QuestStateEnum.Accepted);
                var hasRequirement = loc.requiredResources.Count() >= 1;
                // A location with no required resources counts as open. Otherwise it has to be
                // purchased.
                if(!hasRequirement || locationModel.LocationPurchased(loc.id)) {
                availableQuests.Add(q);
            }
            }
                
            // Least recently presented quests come first. Quests never presented count as 0, so
            // they lead.
            var sortedQuests = availableQuests.OrderBy(x => grindQuests.questsPresentedToUserToTimestamp.GetOrElse(x.id,0));

            List<QuestConfig> availableSelectableIds;
            if (grindQuests.selectableQuestIds.TryGetValue(characterId, out var selectableIds))
            {
                availableSelectableIds = sortedQuests.Where(x => !selectableIds.Contains(x.id)).ToList();
            }
            else
            {
                // On the first call for a character, the list is created and stored in the model,
                // so picks made below persist.
                selectableIds = new List<int>();
                grindQuests.selectableQuestIds[characterId] = selectableIds;
                availableSelectableIds = sortedQuests.ToList();
            }

            var locations = new List<LocationConfig>();

            // Collects the locations already used by current selections, so new picks avoid them.
            foreach (var id in selectableIds)
            {
                var q = questCollection.GetQuestById(id);
                var loc = q.GetQuestStateLocation(QuestStateEnum.Accepted);
                locations.Add(loc);
            }

            // Fills the pool up to three quests. It stops early if the candidates run out.
            while (selectableIds.Count < 3 && availableSelectableIds.Count > 0)
            {
                var uniqueLocationsFound = availableSelectableIds.FindAll(x => !locations.Contains(x.GetQuestStateLocation(QuestStateEnum.Accepted)) && !x.isCoop);
                var all = availableSelectableIds.FindAll(x => !x.isCoop);
                // we can only pick from unique locations OR if we dont have unique locations left, we can pick from all locations
                // this is so that a location does not have 2 escortcharacter gap quests at a time
                var availableToRandom = uniqueLocationsFound.Count > 0 ? uniqueLocationsFound : all;

                var rndIndex = UnityEngine.Random.Range(0, availableToRandom.Count());

                var pick = availableToRandom[rndIndex];
                selectableIds.Add(pick.id);
                locations.Add(pick.GetQuestStateLocation(QuestStateEnum.Accepted));

                // Removes the pick so it cannot be chosen twice.
                var indexInSorted = availableSelectableIds.IndexOf(pick);

                availableSelectableIds.RemoveAt(indexInSorted);
            }

            // This is an ugly hack to guarantee that if a tutorial quest is active, that quest will be shown on hint, and sidebar
            // It is a hack because in this place we dont have guarantee access to the  quest progression.. but we can get it..
            // but if doesnt need to be that way
            var tutorialquestmodel = questUtilities.GetTutorialQuest();
            if(tutorialquestmodel != null && tutorialquestmodel.config.IsRelationshipQuestTutorial()) {
                int id = tutorialquestmodel.config.relationshipTutorialQuestId;
                // we only alter the quest if its option is visible in the grind
                var isVisibleInGrind = sortedQuests.Contains(x => x.id == id);
                if(isVisibleInGrind && !selectableIds.Contains(id))
                {
                    // Only swaps when the tutorial id is not already in the list.
                    selectableIds.RemoveAt(0); // swap first quest for tutorial
                    selectableIds.Add(id); // ritual qyest gap
                }
            }

            // The result keeps the sortedQuests order, not the order in which quests were
            // selected.
            availableQuests = sortedQuests.Where(x => selectableIds.Contains(x.id)).Select(x => x).ToList();
            return availableQuests;
        }

    }
}
