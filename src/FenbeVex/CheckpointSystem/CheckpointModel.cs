/*
 * Stores checkpoints as string keys mapped to mutable CheckpointVO entries, in a private
 * dictionary that Newtonsoft serializes through JsonProperty. Update creates or overwrites an
 * entry and then raises OnCheckpointChanged with the stored instance. Delete removes an entry
 * without raising anything. Get, HasCheckpoint and IsReached all read through the same dictionary
 * lookup. Clone builds a fresh model around a dictionary copied by CloneUtils, so the copy starts
 * with no event subscribers.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using Newtonsoft.Json;

namespace FenbeVex.CheckpointSystem
{
    public class CheckpointModel : ICloneable<CheckpointModel>, Injectable, IModel, ICheckpointModel
    {
        [JsonProperty]
        private Dictionary<string, CheckpointVO> checkpoints;

        /// <summary>
        /// Raised only by Update, for new and existing keys alike; listeners receive the same
        /// object that sits in the dictionary.
        /// </summary>
        public event Action<CheckpointVO> OnCheckpointChanged;

        public CheckpointModel()
        {
            checkpoints = new Dictionary<string, CheckpointVO>();
        }

        public void Update(string key, int value)
        {
            CheckpointVO checkpoint;
            // An existing entry is changed in place, so any code holding that CheckpointVO
            // reference sees the new value.
            if (Get(key, out checkpoint))
            {
                checkpoint.value = value;
            }
            else
            {
                checkpoint = new CheckpointVO(key, value);
                checkpoints.Add(key, checkpoint);
            }
            OnCheckpointChanged.Dispatch(checkpoint);
        }

        public void Delete(string key)
        {
            CheckpointVO checkpoint;
            if (Get(key, out checkpoint))
            {
                checkpoints.Remove(key);
            }
        }

        public bool Get(string key, out CheckpointVO checkpoint)
        {
            return checkpoints.TryGetValue(key, out checkpoint);
        }

        /// <summary>
        /// Example with a stored value of 5: IsReached(key, 3) is false because it needs an exact
        /// match, while IsReached(key, 3, true) is true. An unknown key is always false.
        /// </summary>
        public bool IsReached(string key, int value, bool greaterOrEqual = false)
        {
            CheckpointVO checkpoint;
            if (Get(key, out checkpoint))
            {
                if (greaterOrEqual)
                {
                    return checkpoint.value >= value;
                }
                else
                {
                    return checkpoint.value == value;
                }
            }
            return false;
        }

        public bool IsReached(CheckpointVO cp, bool greaterOrEqual = false)
        {
            return IsReached(cp.key, cp.value, greaterOrEqual);
        }

        /// <summary>
        /// True for any stored entry, whatever its value, including 0.
        /// </summary>
        public bool HasCheckpoint(string key)
        {
            CheckpointVO checkpoint;
            if (Get(key, out checkpoint))
            {
                return true;
            }
            return false;
        }

        public CheckpointModel Clone()
        {
            var model = new CheckpointModel();
            model.checkpoints = CloneUtils.CloneDictionary(checkpoints);
            return model;
        }
    }
}
