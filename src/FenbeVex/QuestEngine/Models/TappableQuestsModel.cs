/*
 * A tappable-quest collection that adds per-period counters (the first completion and click
 * timestamps and their counts) and a map of completed quest ids to timestamps. Clone copies all of
 * them together with the base lists.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.QuestEngine.Models;
using Newtonsoft.Json;

namespace FenbeVex.QuestEngine.Models
{
  public class TappableQuestsModel : AbstractQuestsModel, ICloneable<TappableQuestsModel>
  {
    public int firstQuestCompletedInThePeriodTimeStamp;
    public int questsCompleteInThePeriod;
    public int firstTappableClickInThePeriodTimestamp;
    public int tappableClicksInThePeriod;
    
    // Contains reference to completed 'tappableQuest' Quests
    // The dictionary stores QuestIds with Completion timestamp
    public Dictionary<int, int> completedTappableQuestsToTimestamp;

    public TappableQuestsModel Clone()
    {
      var result = new TappableQuestsModel();
      result.questVos = questVos.CloneList();
      result.missingConfigs = missingConfigs.CloneList();
      result.firstQuestCompletedInThePeriodTimeStamp = firstQuestCompletedInThePeriodTimeStamp;
      result.questsCompleteInThePeriod = questsCompleteInThePeriod;
      result.firstTappableClickInThePeriodTimestamp = firstTappableClickInThePeriodTimestamp;
      result.tappableClicksInThePeriod = tappableClicksInThePeriod;
      // The map is copied into a new dictionary, so edits on either copy stay separate. A null map
      // stays null and is created later by the extension methods.
      result.completedTappableQuestsToTimestamp = completedTappableQuestsToTimestamp != null ? new Dictionary<int,int>(completedTappableQuestsToTimestamp) : null; 
      return result;
    }
  }
}
