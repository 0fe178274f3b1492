/*
 * Holds the saved progress of a single quest as plain public fields: counters, flags, the attached
 * character, task progress arrays, spawned pin ids and a nested state with a timestamp. The nested
 * TaskProgress and QuestState types each copy their own fields in Clone, and QuestVO.Clone builds
 * its copy from them, from CloneArray on the arrays and from a new list for the pins.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.QuestEngine.Configs;
using Newtonsoft.Json;

namespace FenbeVex.QuestEngine.Models
{
  public class QuestVO : ICloneable<QuestVO>
  {
    public int id;
    public int timesQuestCompleted;
    public int collectedHearts;
    public string characterAttachedId;
    public string[] friendCharacterIds;
    /// <summary>
    /// New quests start inactive, with no premium arrival option chosen, and newQuest set to true.
    /// </summary>
    public bool activated = false;
    public bool premiumOptionInArrivalConversationSelected = false;
    public int activeTasks;
    public int taskIndex;
    public bool clueTaskRewarded;
    public int completedTasks;
    public int completedDesperateTasks;
    public int completedBonusTasks;
    public int dialogIndex;
    
    public int taps;
    public int spentEnergy;
    public bool spentRelationship = false;

    public QuestState state = new QuestState();
    /// <summary>
    /// Both progress arrays start empty rather than null, so a freshly constructed quest has no
    /// task entries.
    /// </summary>
    public TaskProgress[] tasksProgress = new TaskProgress[0];
    public TaskProgress[] tasksBonusProgress = new TaskProgress[0];
    public List<int> spawnedTaskPins = new List<int>();
    public bool newQuest = true;

    public class TaskProgress : ICloneable<TaskProgress>
    {
      public int taskId;
      public int maxProgress;
      public int currentProgress;

      public TaskProgress(int taskId)
      {
        this.taskId = taskId;
      }

      /// <summary>
      /// Derived from the two counters and never serialized. For example, max 5 with current 5 or 6
      /// is complete, and with the default 0/0 a new entry counts as complete until maxProgress is
      /// set.
      /// </summary>
      [JsonIgnore]
      public bool IsComplete
      {
        get { return currentProgress >= maxProgress; }
      }

      public TaskProgress Clone()
      {
        var result = new TaskProgress(taskId);
        result.maxProgress = maxProgress;
        result.currentProgress = currentProgress;
        return result;
      }
    }

    public class QuestState : ICloneable<QuestState>
    {
      public QuestStateEnum type;
      public int timeStamp;

      public QuestState Clone()
      {
        var result = new QuestState();
        result.type = type;
        result.timeStamp = timeStamp;
        return result;
      }
    }

    public QuestVO Clone()
    {
      var result = new QuestVO();
      result.id = id;
      // The state is cloned rather than shared, so changing the copy's type or timestamp leaves
      // this quest untouched.
      result.state = state.Clone();
      result.timesQuestCompleted = timesQuestCompleted;
      result.collectedHearts = collectedHearts;
      result.characterAttachedId = characterAttachedId;
      result.friendCharacterIds = friendCharacterIds.CloneArray();
      result.premiumOptionInArrivalConversationSelected = premiumOptionInArrivalConversationSelected;
      result.activated = activated;
      result.activeTasks = activeTasks;
      result.tasksProgress = tasksProgress.CloneArray();
      result.tasksBonusProgress = tasksBonusProgress.CloneArray();
      result.taskIndex = taskIndex;
      result.clueTaskRewarded = clueTaskRewarded;
      result.completedTasks = completedTasks;
      // The pin list is rebuilt, so adding pins to the copy does not change this quest's list.
      result.spawnedTaskPins = new List<int>(spawnedTaskPins);
      result.newQuest = newQuest;
      result.dialogIndex = dialogIndex;
      result.taps = taps;
      result.spentEnergy = spentEnergy;
      result.spentRelationship = spentRelationship;
      result.completedDesperateTasks = completedDesperateTasks;
      result.completedBonusTasks = completedBonusTasks;
      return result;
    }
  }
}
