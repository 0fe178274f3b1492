/*
 * Extension methods that read and write a TappableQuestsModel's map from completed quest id to
 * completion timestamp. Each method first replaces a null map with an empty one, because the field
 * has no initializer and Clone keeps a null. Callers therefore never need their own null check.
 */
using System.Collections.Generic;

namespace FenbeVex.QuestEngine.Models
{
  public static class TappableQuestModelExtension
  {
    public static bool IsTappableQuestDone(this TappableQuestsModel questsModel, int questId)
    {
      questsModel.completedTappableQuestsToTimestamp = questsModel.completedTappableQuestsToTimestamp ?? new Dictionary<int, int>();
      return questsModel.completedTappableQuestsToTimestamp.ContainsKey(questId);
    }

    public static void AddCompletedQuest(this TappableQuestsModel questsModel, int questId, int timestamp)
    {
      questsModel.completedTappableQuestsToTimestamp = questsModel.completedTappableQuestsToTimestamp ?? new Dictionary<int, int>();
      // The indexer overwrites: completing quest 7 at time 100 and again at 250 leaves 250 stored.
      questsModel.completedTappableQuestsToTimestamp[questId] = timestamp;
    }

    public static int GetQuestCompletedTime(this TappableQuestsModel questsModel, int questId)
    {
      questsModel.completedTappableQuestsToTimestamp = questsModel.completedTappableQuestsToTimestamp ?? new Dictionary<int, int>();
      if (questsModel.completedTappableQuestsToTimestamp.TryGetValue(questId, out int lastCompletedTime))
      {
        return lastCompletedTime;
      }
      // 0 is returned for a quest with no entry, which reads the same as a stored timestamp of 0.
      return 0;
    }

    public static void ClearCompletedQuests(this TappableQuestsModel questsModel)
    {
      questsModel.completedTappableQuestsToTimestamp = questsModel.completedTappableQuestsToTimestamp ?? new Dictionary<int, int>();
      questsModel.completedTappableQuestsToTimestamp.Clear();
    }
  }
}
