/*
 * Persistent reminder state: a JSON-serialized dictionary from popup tag to ReminderValues, with a
 * deep-copy Clone. Get returns a fresh default for unknown tags without storing it.
 */
using FenbeVex.Core.Patterns;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FenbeVex.ReminderSystem
{
    public class ReminderSystemModel : ICloneable<ReminderSystemModel>, Injectable,IModel
    {

        [JsonProperty]
        private Dictionary<string, ReminderValues> reminderRefs = new Dictionary<string, ReminderValues>();

        public ReminderSystemModel Clone()
        {
            ReminderSystemModel res = new ReminderSystemModel();
            res.reminderRefs = new Dictionary<string, ReminderValues>(this.reminderRefs.Count);
            foreach (var key_value_pair in this.reminderRefs)
            {
                res.reminderRefs[key_value_pair.Key] = key_value_pair.Value.Clone();
            }
            return res;
        }

        public ReminderValues Get(string key)
        {
            ReminderValues res;
            if (reminderRefs.TryGetValue(key,out res))
            {
                // Returns the stored instance itself, so changing it alters the model even before
                // Set is called.
                return res;
            }
            return new ReminderValues();
        }

        public void Set(string key, ReminderValues value)
        {
            reminderRefs[key] = value;
        }

    }
}
