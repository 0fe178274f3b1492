/*
 * Wraps one gesture slot's state: Data holds one of the state classes, and the attached converter
 * reads that object's State number to pick the concrete class on load.
 */
using FenbeVex.Core.Utilities.Extensions.Enums;
using Newtonsoft.Json;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    public class RomanceGestureSlotData
    {
        [JsonConverter(typeof(RomanceGestureSlotStateDataConverter))]
        public IRomanceGestureSlotStateData Data { get; set; }

        public RomanceGestureSlotData()
        {
            
        }
        
        /// <summary>
        /// Plain cast of Data, so a T that doesn't match the stored class throws
        /// InvalidCastException; check Data.State first.
        /// </summary>
        public T GetData<T>() where T: IRomanceGestureSlotStateData
        {
            return (T) Data;
        }

        /// <summary>
        /// These numbers are what the converter reads from each slot's JSON.
        /// </summary>
        public enum RomanceGestureSlotState
        {
            [StringValue("Locked")]
            Locked = 0,
            [StringValue("Empty")]
            Empty = 1,
            [StringValue("Cooldown")]
            Cooldown = 2,
            [StringValue("Collect")]
            Collect = 3,
        }
    }
}
