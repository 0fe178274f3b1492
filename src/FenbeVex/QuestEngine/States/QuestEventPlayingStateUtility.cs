/*
 * Stateless helpers the event state uses to decide whether bonus pins are due and where they go.
 * They work from the quest's config and its saved bonus progress.
 */
using System.Collections.Generic;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Game.QuestSystem.Utilities;
using UnityEngine;

namespace FenbeVex.QuestEngine.States
{
  public class QuestEventPlayingStateUtility
  {
    public QuestEventPlayingStateUtility()
    {
    }
    /// <summary>
    /// Bonus ids run from 0 to PinsRequired minus completedTasks minus 1, and ids whose bonus
    /// progress is already maxed are dropped. Id i takes task position i, or Vector3.zero when
    /// there are fewer positions. E.g. PinsRequired 5 and 3 completed give ids 0 and 1.
    /// </summary>
    public Dictionary<int, Vector3> GetTaskBonusIdsAndPositions(QuestModel quest, List<Vector3> taskPosistions)
    {
      Dictionary<int, Vector3> idsAndPositions = new Dictionary<int, Vector3>();
      int taskBonusTodo = quest.config.PinsRequired - quest.vo.completedTasks;
      for (int i = 0; i < taskBonusTodo; i++)
      {
        int taskId = i;
        var progress = GetTaskBonusProgress(quest, taskId);
        // dont show bonus pins when the max is reached
        if (progress != null && progress.currentProgress >= progress.maxProgress)
          continue;

        Vector3 position = Vector3.zero;
        if (i < taskPosistions.Count)
          position = taskPosistions[i];

        idsAndPositions.Add(taskId, position);
      }

      return idsAndPositions;
    }

    /// <summary>
    /// True only when progress is full, the event is not completed, no bonus pins exist yet and the
    /// config has desperate pins. That makes the caller create bonus pins once.
    /// </summary>
    public bool CanCreateBonusPins(QuestModel quest, int bonusTaskPins)
    {
      if (quest.Progress == 1 && !quest.IsQuestEventCompleted && bonusTaskPins == 0)
      {
        int desperatePins = quest.config.NumberOfPins(TaskPinType.Desperate);
        if (desperatePins > 0)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Ids beyond the saved bonus array return null, which callers treat as no progress yet.
    /// </summary>
    public QuestVO.TaskProgress GetTaskBonusProgress(QuestModel taskQuest, int taskId)
    {
      if (taskId < taskQuest.vo.tasksBonusProgress.Length)
        return taskQuest.vo.tasksBonusProgress[taskId];

      return null;
    }
  }
}
