/*
 * A story-quest collection that also tracks the current season, episode and story quest ids,
 * serialized through properties with private setters. Adding a quest, or listing one in Available
 * or Accepted state, makes it the current story quest. A season change raises OnSeasonChanged,
 * while an episode change is announced only when a caller invokes DispatchOnEpisodeChanged.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities;
using Newtonsoft.Json;

namespace FenbeVex.QuestEngine.Models
{
  public class StoryQuestsModel : AbstractQuestsModel, ICloneable<StoryQuestsModel>, IAbstractQuestsModel,
    IStoryQuestsModel
  {
    public event Action OnEpisodeChanged;

    public event Action OnSeasonChanged;

    /// <summary>
    /// Exposes the base lists themselves, not copies, for IStoryQuestsModel callers, and is kept
    /// out of JSON.
    /// </summary>
    [JsonIgnore]
    public List<QuestVO> QuestVos
    {
      get { return questVos; }
    }

    [JsonIgnore]
    public List<QuestVO> MissingConfigs
    {
      get { return missingConfigs; }
    }

    [JsonProperty]
    public int currentSeasonId { get; private set; }

    [JsonProperty]
    public int currentEpisodeId { get; private set; }

    [JsonProperty]
    public int currentStoryQuestId { get; private set; }

    public void DispatchOnEpisodeChanged()
    {
      OnEpisodeChanged.Dispatch();
    }

    /// <summary>
    /// The quest becomes current before the base class stores it.
    /// </summary>
    public override void AddNewQuest(QuestModel quest, QuestVO vo)
    {
      SetCurrentStoryQuest(quest.config.id);
      base.AddNewQuest(quest, vo);
    }

    public void SetCurrentStoryQuest(int questId)
    {
      currentStoryQuestId = questId;
    }

    /// <summary>
    /// A null episode is logged and ignored, and the same id changes nothing. No event is raised
    /// here, so callers use DispatchOnEpisodeChanged.
    /// </summary>
    public void SetCurrentEpisode(EpisodeConfig nextEpisode)
    {
      if (nextEpisode != null)
      {
        if (nextEpisode.id != currentEpisodeId)
        {
          currentEpisodeId = nextEpisode.id;
        }
      }
      else
      {
        logger.Log("nextEpisode is null");
      }
    }

    /// <summary>
    /// The event fires only when the id actually differs. Passing a null season is not handled
    /// here.
    /// </summary>
    public void SetCurrentSeason(SeasonConfig nextSeason)
    {
      if (nextSeason.id != currentSeasonId)
      {
        currentSeasonId = nextSeason.id;
        OnSeasonChanged.Dispatch();
      }
    }

    public override void AddQuestToList(QuestModel quest)
    {
      base.AddQuestToList(quest);

      // Quests listed in any other state leave the current story quest id as it was.
      if (quest.State == QuestStateEnum.Available ||
          quest.State == QuestStateEnum.Accepted)
      {
        SetCurrentStoryQuest(quest.config.id);
      }
    }

    public StoryQuestsModel Clone()
    {
      var result = new StoryQuestsModel();
      result.questVos = questVos.CloneList();
      result.missingConfigs = missingConfigs.CloneList();
      result.currentSeasonId = currentSeasonId;
      result.currentEpisodeId = currentEpisodeId;
      result.currentStoryQuestId = currentStoryQuestId;
      return result;
    }
  }
}
