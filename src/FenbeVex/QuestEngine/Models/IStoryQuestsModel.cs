/*
 * Holds story-quest progress as season, episode and quest ids. The season and episode setters take
 * config objects while the getters expose only ids, and two events signal episode and season
 * changes.
 */
using System;
using System.Collections.Generic;

using FenbeVex.QuestEngine.Configs;

namespace FenbeVex.QuestEngine.Models
{
    public interface IStoryQuestsModel : IAbstractQuestsModel
    {
        int currentSeasonId { get; }
        int currentEpisodeId { get; }
        int currentStoryQuestId { get; }

        List<QuestVO> QuestVos { get; }
        List<QuestVO> MissingConfigs { get; }

        event Action OnEpisodeChanged;
        event Action OnSeasonChanged;


        void SetCurrentStoryQuest(int questId);

        void SetCurrentSeason(SeasonConfig nextSeason);

        void SetCurrentEpisode(EpisodeConfig nextEpisode);

        void DispatchOnEpisodeChanged();
    }
}
