/*
 * Reads a gesture slot's state object from JSON by loading it as a JObject and reading its State
 * field as an integer. That integer is mapped to the slot state enum, and the same JSON is
 * deserialized again into the state class for that value. Writing passes the concrete object to
 * the serializer, so its State property ends up in the output that a later read depends on. The
 * converter claims only the IRomanceGestureSlotStateData type, which is the type of
 * RomanceGestureSlotData.Data.
 */
using System;
using FenbeVex.Core.Utilities.Extensions.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    public class RomanceGestureSlotStateDataConverter : JsonConverter
    {
        public RomanceGestureSlotStateDataConverter() 
        {
        
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IRomanceGestureSlotStateData);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            // The value must be numeric: a State of 2, for example, becomes Cooldown and is read
            // into RomanceGestureSloteCooldownStateData.
            var stateRaw = (int) obj["State"];
            var state = (RomanceGestureSlotData.RomanceGestureSlotState) stateRaw;
            var stateString = state.ToValueString();
            Debug.Log(stateRaw + " : " + stateString);
            Debug.Log(obj.ToString());
            // Each branch re-parses the JSON text with JsonConvert's default settings, not the
            // serializer passed in, so that serializer's settings and converters don't apply to
            // the concrete class.
            switch (state)
            {
                case RomanceGestureSlotData.RomanceGestureSlotState.Locked:
                    return JsonConvert.DeserializeObject<RomanceGestureSlotLockedStateData>(obj.ToString());
                case RomanceGestureSlotData.RomanceGestureSlotState.Empty:
                    return JsonConvert.DeserializeObject<RomanceGestureSloteEmptyStateData>(obj.ToString());
                case RomanceGestureSlotData.RomanceGestureSlotState.Cooldown:
                    return JsonConvert.DeserializeObject<RomanceGestureSloteCooldownStateData>(obj.ToString());
                case RomanceGestureSlotData.RomanceGestureSlotState.Collect:
                    return JsonConvert.DeserializeObject<RomanceGestureSloteCollectStateData>(obj.ToString());
                // Any State outside 0 to 3 ends here.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Serializes the concrete object as it is, including the State property that ReadJson
            // needs.
            serializer.Serialize(writer, value);
        }
    }
}
