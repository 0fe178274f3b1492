/*
 * Helpers for bot play. They top up resources through transaction commands, and they list the
 * characters the player must raise a relationship level with to progress open quests. Both read
 * the injected game config, and the character lookup combines the quest utilities with resource
 * utilities that report which goal resources a quest still needs.
 */
namespace FenbeVex.BotSystem
{
    using System.Collections.Generic;
    using System.Linq;
    using Hollywood.Configs;
    using FenbeVex.Configs;
    using FenbeVex.Controller;
    using FenbeVex.IoC;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.QuestEngine.Utilities;
    using FenbeVex.UserResourceEngine.Configs;
    using FenbeVex.UserResourceEngine.Controllers.Debug;
    using FenbeVex.UserResourceEngine.Models;
    using FenbeVex.UserResourceEngine.Utils;
    using FenbeVex.Utilities;
    using UnityEngine;

    public class BotPlayerUtility : Injectable
    {
        [Inject]
        private Config gamecConfig;

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private IQuestUtilities questsModel;

        [Inject]
        private IResourceUtils resUtils;
        
        public void GiveSomeResources()
        {
            // Grants 1,000,000 Energy and Cash each; transactions that cannot execute are skipped
            // silently.
            IList<GameResourceConfig> resources = this.gamecConfig.GameResources.GetResources();

            foreach (var res in resources)
            {
                // Energy resources are matched by type, so every Energy-type resource is granted.
                // Cash is matched by its single id.
                if (res.type == GameResourceType.Energy || res.id == (int)FenbeVex.Enums.GameResourceEnum.Cash)
                {
                    // Building one command per resource means a resource whose transaction cannot
                    // execute does not block the others.
                    var command = new RunTransactionCommand(false);
                    command.transactions = new GameResourceTransaction[] {new GameResourceTransaction(res, 1000000)};

                    if (command.CanExecute)
                    {
                        this.commandExecutor.Execute(command);
                    }
                }
            }
        }

        /// <summary>
        /// Each open quest adds at most one character. Duplicates are dropped with Contains, so the
        /// order of first appearance is kept.
        /// </summary>
        public CharacterConfig[] GetCharactersWhichUserNeedRelationshipWith()
        {
            var characters = new List<CharacterConfig>();
            var quests = this.questsModel.GetAllOpenQuests();

            foreach (var quest in quests)
            {
                var character = this.GetCharacterWhichUserNeedRelationshipWithForQuest(quest);
                if (character != null && !characters.Contains(character))
                {
                    characters.Add(character);
                }
            }

            return characters.ToArray();
        }

        /// <summary>
        /// Only the first needed goal resource is examined. If a quest needs gold first and a
        /// relationship level second, this returns null. A quest needing nothing also returns null.
        /// </summary>
        private CharacterConfig GetCharacterWhichUserNeedRelationshipWithForQuest(QuestModel quest)
        {
            GameResourceTransaction[] values = this.resUtils.QuestGoalsGameResourcesPlayerNeeded(quest);
            if (values.Length == 0)
            {
                return null;
            }

            var firstGameResourceTransaction = values.First();
            if (firstGameResourceTransaction.resource.type == GameResourceType.RelationshipLevel)
            {
                var res = this.gamecConfig.Characters.GetCharacterByRelationshipResource(firstGameResourceTransaction.resource);
                return res;
            }

            return null;
        }
    }
}
