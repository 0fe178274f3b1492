/*
 * Upgrades a saved state through a chain of migration tasks, one task per version step, until it
 * reaches the newest version. The constructor sorts the tasks by OldVersion, checks that they form
 * the unbroken run 0, 1, 2 and so on, and sets the current version to the last OldVersion plus
 * one. Migrate reads the state's version through stateHelper, which is injected after construction
 * and must be present before Migrate runs.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.StorageSystem;
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.Core.Migration
{
    /// <summary>
    /// Thrown by Migrate when a state's version is above any version the tasks can produce.
    /// </summary>
    public class VersionOfStateIsHigher : Exception
    {
    }

    public class MigrationManager : IMigrationManager
    {
        [Inject] private IStateHelper stateHelper;
        private int currentVersion;

        private IList<IMigrationTask> tasks;

        public MigrationManager(IEnumerable<IMigrationTask> tasks)
        {
            var taskList = new List<IMigrationTask>(tasks);
            taskList.Sort((a, b) => a.OldVersion.CompareTo(b.OldVersion));
            if (!ValidateMigrationTasks(taskList))
            {
                throw new Exception("[MigrationManager] Wrong sequence of migration tasks!");
            }
            this.tasks = taskList;
            var tasksCount = taskList.Count;
            if (tasksCount > 0)
            {
                var lastTask = taskList[tasksCount - 1];
                // Example: tasks with OldVersion 0 and 1 give currentVersion 2; with no tasks the
                // field keeps its default of 0.
                currentVersion = lastTask.OldVersion + 1;
            }
        }

        public int CurrentVersion
        {
            get { return currentVersion; }
        }

        /// <summary>
        ///     Migrate the specified oldState.
        /// </summary>
        /// <param name="rawState">Raw state.</param>
        public string Migrate(string rawState)
        {
            if (tasks == null)
            {
                throw new Exception("[MigrationManager] You should call Init before Migrate");
            }

            var stateVersion = stateHelper.GetStateVersion(rawState);
            if (stateVersion > currentVersion)
            {
                throw new VersionOfStateIsHigher();
            }

            var state = rawState;
            // Validation ties each OldVersion to its index, so tasks[i] upgrades version i to i+1.
            // A state at version 0 runs tasks[0] and then tasks[1]; one already at currentVersion
            // runs none.
            for (var i = stateVersion; i < currentVersion; i++)
            {
                var currentTask = tasks[i];
                state = currentTask.Migrate(state);
            }
            return state;
        }

        private bool ValidateMigrationTasks(IList<IMigrationTask> tasks)
        {
            for (var version = 0; version < tasks.Count; ++version)
            {
                var task = tasks[version];
                // Duplicates and gaps both fail: OldVersions 0, 0, 1 mismatch at index 1, and so
                // do 0, 2.
                if (task.OldVersion != version)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
