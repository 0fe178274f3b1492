/*
 * Declares quest selection for a scene: the quests with the highest priority for a scene name, and
 * a single quest to process paired with its dialog state.
 */
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.QuestEngine.Models;
using static FenbeVex.QuestEngine.States.QuestDialogPlayingState;
using System.Collections.Generic;

namespace FenbeVex.Game.QuestSystem.Utilities.Visual.Models
{
    public interface IQuestPriorityModel
    {
        IList<QuestModel> GetQuestWithHighestPriority(string curSceneName);
        /// <summary>
        /// The result pairs a QuestDialogState, brought in through the using static import, with a
        /// QuestModel. The parameter autoStardEnabled is spelled exactly as shown.
        /// </summary>
        MZTuple<QuestDialogState, QuestModel> GetQuestToProcess(IEnumerable<QuestModel> quests, string sceneName, bool autoStardEnabled);
    }
}
