/*
 * Declares a disposable helper that ties actions to checkpoint names, reports the outcome as a
 * bool and can be reset.
 */
using System;

namespace FenbeVex.Game.CheckpointSystem.Helpers
{
    public interface ICheckpointHelper : IDisposable
    {
        bool ExecuteWhenCheckpointPassed(string checkpointName, Action action);
        void Reset();
    }
}
