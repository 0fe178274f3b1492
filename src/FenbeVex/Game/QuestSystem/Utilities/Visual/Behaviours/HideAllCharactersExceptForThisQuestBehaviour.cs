/*
 * Hides dialog characters based on one quest. Execute finds the quest's view in the global view
 * model and collects the characters that view has spawned. It then gives the dialog utility a
 * predicate over that set, together with the fade time.
 */
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using System;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours
{
    public class HideAllCharactersExceptForThisQuestBehaviour : Injectable
    {
        [Inject]
        DialogVisualUtility dialogVisualUtility;
        [Inject]
        GlobalViewModel viewModel;
        QuestModel quest;
        float time;

        public HideAllCharactersExceptForThisQuestBehaviour(QuestModel quest, float time = 0f)
        {
            this.quest = quest;
            this.time = time;
        }

        public void Execute()
        {
            // A quest with no view entry leaves every character untouched.
            if (viewModel.quests.questsView.TryGetValue(quest, out var view))
            {
                var viewed = view.spawnedCharactersToView;
                var charactersToKeep = viewed.Select(x => x.Key.character).ToHashSet();
                dialogVisualUtility.HideAllCharactersExcept(x => !charactersToKeep.Contains(x), time);
            }


        }

    }

}
