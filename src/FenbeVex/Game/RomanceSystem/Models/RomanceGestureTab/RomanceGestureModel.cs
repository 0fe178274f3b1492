using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Core.Utilities.Extensions.Collections;
using FenbeVex.RomanceSystem.Configs;
using Newtonsoft.Json;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    [Serializable]
    public class RomanceGestureModel : ICloneable<RomanceGestureModel>
    {
        /// <summary>
        /// Saved under the key "slotStates". Each slot's state data goes through the custom
        /// converter.
        /// </summary>
        [JsonProperty("slotStates")]
        public List<RomanceGestureSlotData> SlotStates;

        public RomanceGestureModel()
        {

        }
        
        public RomanceGestureModel Clone()
        {
            var model = new RomanceGestureModel();
            // The clone gets its own slot list and slot entries; a slot change replaces an entry's
            // state data, so that data is shared.
            model.SlotStates = SlotStates == null ? null : SlotStates.ConvertAll(x => new RomanceGestureSlotData { Data = x.Data });
            return model;
        }

        public bool IsValid()
        {
            // A model with no slots counts as invalid, as does a null list.
            return SlotStates != null && SlotStates.Count > 0;
        }
    }
}
