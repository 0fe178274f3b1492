/*
 * Time-ordered queue of callbacks: tasks are kept sorted so the earliest ScheduledTime sits at the
 * end of the list, and polling runs it once its time has come.
 */
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;

namespace FenbeVex.Game.QuestSystem.Managers {
    /// <summary>
    /// Sorted descending by ScheduledTime, so Last() and Pop() take the nearest task first.
    /// </summary>
    public class GameTaskQueue<T> where T : GameTask {
        public List<T> gameTasks = new List<T>();

        /// <summary>
        /// Re-sorts the whole list on every add; e.g. times 30, 10, 20 end up as 30, 20, 10.
        /// </summary>
        public void AddTask(T task) {
            gameTasks.Add(task);
            gameTasks.Sort((x1, x2) => (int)(x2.ScheduledTime - x1.ScheduledTime));
        }

        /// <summary>
        /// At most one task runs per call, even if several are due; OnDone runs before the task is
        /// removed.
        /// </summary>
        public void TryToExecuteNearestTask(int timeSeconds) {
            if (gameTasks.Count > 0) {
                T task = gameTasks.Last();
                if (timeSeconds >= task.ScheduledTime) {
                    task.OnDone();
                    gameTasks.Pop();
                }
            }
        }
    }

    public class GameTask {
        public long ScheduledTime;
        public Action OnDone;
    }
}
