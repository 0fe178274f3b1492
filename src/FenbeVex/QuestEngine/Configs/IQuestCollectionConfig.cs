/*
 * Declares the enumerable collection of quest configs. It offers arrays of quests per kind, all
 * quests as plain and ordered lists, seasons, and lookups linking quests, episodes, seasons and
 * clues. It also exposes the quest tree as graph nodes and a clue collection.
 */
using FenbeVex.DataStructures.Graph;
using FenbeVex.UserResourceEngine.Configs;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Game.Clues;

namespace FenbeVex.QuestEngine.Configs
{
    public interface IQuestCollectionConfig : IEnumerable<QuestConfig>
    {
        QuestConfig[] GrindQuests { get; }
        QuestConfig[] NewFeatureQuests { get; }
        QuestConfig[] TappableQuests { get; }
        QuestConfig[] RepeatableQuests { get; }
        List<QuestConfig> AllQuests { get; }
        List<QuestConfig> AllQuestsOrdered { get; }
        IList<SeasonConfig> AllSeasons { get; }
        IList<QuestConfig> GetQuestsForEpisode(EpisodeConfig episode);
        /// <summary>
        /// GetQuestEpisode and GetEpisodeByQuest share the same signature, each mapping a
        /// QuestConfig to an EpisodeConfig.
        /// </summary>
        EpisodeConfig GetQuestEpisode(QuestConfig quest);
        EpisodeConfig GetEpisodeByQuest(QuestConfig quest);
        SeasonConfig GetEpisodeSeason(EpisodeConfig episode);
        QuestConfig GetQuestById(int id);
        EpisodeConfig GetEpisodeByClue(GameResourceConfig clue);
        /// <summary>
        /// The return type is a nullable int, so a clue can come back with no order.
        /// </summary>
        int? GetClueOrder(ClueConfig clue);
        CluesBrothers CluesCollection { get; }
        Node<QuestConfig> GetQuestNode(QuestConfig quest);
        Node<QuestConfig> QuestTree { get; }
    }
}
