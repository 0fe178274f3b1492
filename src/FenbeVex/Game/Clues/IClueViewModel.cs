/*
 * Declares an injectable clue query model. For each episode it returns the remaining, collected
 * and newly collected clue lists. It also exposes the character linked to the most recent
 * remaining clue.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using System.Collections.Generic;

namespace FenbeVex.Game.Clues
{
    public interface IClueViewModel : Injectable
    {
        IList<ClueConfig> GetRemainingCluesFor(EpisodeConfig episode);
        IList<ClueConfig> GetCollectedCluesFor(EpisodeConfig episode);
        IList<ClueConfig> GetNewCollectedCluesFor(EpisodeConfig episode);
        CharacterConfig CharacterWithMostRecentRemainigClue { get; }
    }
}
