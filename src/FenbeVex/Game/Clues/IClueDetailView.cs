/*
 * Declares a MonoBehaviour-backed pop-up view that receives an episode and its collected and
 * remaining clue lists in a single SetData call.
 */
using FenbeVex.Core.UI;
using FenbeVex.QuestEngine.Configs;
using System.Collections.Generic;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Clues
{
    public interface IClueDetailView : IPopUpView, IMonoBehaviour
    {
        /// <summary>
        /// The first parameter is spelled epuisode, and named arguments must use that exact
        /// spelling.
        /// </summary>
        void SetData(EpisodeConfig epuisode, IList<ClueConfig> collectedClues, IList<ClueConfig> remainingClues, bool characterDisabled);
    }
}
