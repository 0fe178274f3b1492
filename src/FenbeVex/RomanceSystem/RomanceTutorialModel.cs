/*
 * Saved tutorial progress. Only isComplete is serialized and cloned; Config is left out of JSON
 * and stays null in a clone, so it has to be set again after loading or cloning.
 */
using System;
using FenbeVex.Core.Patterns.Clone;
using Newtonsoft.Json;

namespace FenbeVex.RomanceSystem
{
    [Serializable]
    public class RomanceTutorialModel : ICloneable<RomanceTutorialModel>
    {
        [JsonIgnore]
        public RomanceTutorialConfig Config { get; set; }
        public bool isComplete = false;

        public RomanceTutorialModel Clone()
        {
            var clone = new RomanceTutorialModel();
            clone.isComplete = this.isComplete;
            return clone;
        }
    }
}
