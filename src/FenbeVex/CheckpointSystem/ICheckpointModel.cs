/*
 * Declares a store of checkpoints keyed by string, each holding an int. It offers update, delete,
 * existence and reached checks, and an event that carries the changed checkpoint.
 */
using System;

namespace FenbeVex.CheckpointSystem
{
    public interface ICheckpointModel
    {
        void Update(string key, int value);
        void Delete(string key);
        /// <summary>
        /// Try-get style: returns whether the key exists and outputs the checkpoint.
        /// </summary>
        bool Get(string key, out CheckpointVO checkpoint);
        bool IsReached(string key, int value, bool greaterOrEqual = false);
        bool IsReached(CheckpointVO cp, bool greaterOrEqual = false);
        bool HasCheckpoint(string key);
        event Action<CheckpointVO> OnCheckpointChanged;
    }
}
