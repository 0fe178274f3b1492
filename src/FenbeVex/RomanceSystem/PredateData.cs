/*
 * Saved pre-date state for one character: a timestamp and task entries keyed by task id.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.RomanceSystem
{
    [Serializable]
    public class PredateData : ICloneable<PredateData>
    {
        public int preDateTimestamp = 0;
        public Dictionary<string, RomanceTaskData> Tasks = new Dictionary<string, RomanceTaskData>();

        /// <summary>
        /// Makes a new dictionary and clones each RomanceTaskData into it, so changing a task in
        /// the clone leaves the source untouched. A null task value would throw here.
        /// </summary>
        public PredateData Clone()
        {
            var taskClones = new Dictionary<string, RomanceTaskData>();
            foreach (var pair in this.Tasks)
            {
                taskClones.Add(pair.Key, pair.Value.Clone());
            }

            var clone = new PredateData
            {
                preDateTimestamp = this.preDateTimestamp,
                Tasks = taskClones
            };

            return clone;
        }
    }
}
