/*
 * Saved state of one romance task: whether it is finished, false by default. Clone copies that
 * flag.
 */
using System;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.RomanceSystem
{
    [Serializable]
    public class RomanceTaskData : ICloneable<RomanceTaskData>
    {
        public bool finished = default;

        public RomanceTaskData Clone()
        {
            var clone = new RomanceTaskData();
            clone.finished = this.finished;
            return clone;
        }
    }
}
