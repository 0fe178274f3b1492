/*
 * Defers actions until a named checkpoint exists in the global checkpoint model. When the
 * checkpoint is already present, the action runs at once and the call returns true. Otherwise the
 * action is queued under that name. The helper subscribes to the model's change event only while
 * the queue is non-empty. Reset unsubscribes and drops every queued action, while Dispose only
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using Hollywood.Models;
using FenbeVex.CheckpointSystem;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CheckpointSystem.Helpers
{
    public class CheckpointHelper : IDisposable, Injectable, ICheckpointHelper
    {
        [Inject]
        private GlobalModel globalModel;

        private Dictionary<string, List<Action>> waitListDictionary = new Dictionary<string, List<Action>>();

        public void Dispose()
        {
            var model = globalModel.checkpointModel;
            model.OnCheckpointChanged -= OnCheckpointChangedHandler;
        }

        public void Reset()
        {
            var model = globalModel.checkpointModel;
            model.OnCheckpointChanged -= OnCheckpointChangedHandler;
            waitListDictionary.Clear();
        }

        public bool ExecuteWhenCheckpointPassed(string checkpointName, Action action)
        {
            var model = globalModel.checkpointModel;
            if (model.HasCheckpoint(checkpointName))
            {
                action.Dispatch();
                return true;
            }
            // Subscribing only when the queue goes from empty to non-empty keeps the handler
            // attached once.
            if (waitListDictionary.Count == 0)
            {
                model.OnCheckpointChanged += OnCheckpointChangedHandler;
            }
            List<Action> waitList;
            if (!waitListDictionary.TryGetValue(checkpointName, out waitList))
            {
                waitList = new List<Action>();
                waitListDictionary.Add(checkpointName, waitList);
            }
            waitList.Add(action);
            return false;
        }

        void OnCheckpointChangedHandler(CheckpointVO checkpoint)
        {
            List<Action> waitList;
            if (!waitListDictionary.TryGetValue(checkpoint.key, out waitList))
            {
                return;
            }
            // Any Update to the key triggers the queued actions, whatever value it writes.
            foreach (var action in waitList)
            {
                action.Dispatch();
            }
            // The key is removed only after all its actions have run, so each queued action runs
            // once.
            waitListDictionary.Remove(checkpoint.key);
            if (waitListDictionary.Count == 0)
            {
                var model = globalModel.checkpointModel;
                model.OnCheckpointChanged -= OnCheckpointChangedHandler;
            }
        }
    }
}
