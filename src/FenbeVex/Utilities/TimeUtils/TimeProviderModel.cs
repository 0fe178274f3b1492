/*
 * Holds the six offsets that TimeProvider adds to the current time when building its timestamp,
 * and raises OnModelChanged whenever one is set through its property. Json.NET reads and writes
 * the private fields directly while the properties are ignored, so loading from JSON raises no
 * change event.
 */
using System;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.Utilities.TimeUtils
{
    public class TimeProviderModel : ICloneable<TimeProviderModel>, Injectable, IModel
    {
        [JsonProperty]
        int secOffset;
        [JsonProperty]
        int minOffset;
        [JsonProperty]
        int hourOffset;
        [JsonProperty]
        int daysOffset;
        [JsonProperty]
        int weeksOffset;
        /// <summary>
        /// TimeProvider converts this as 30 days per month.
        /// </summary>
        [JsonProperty]
        int monthsOffset;

        public event Action OnModelChanged;

        [JsonIgnore]
        public int SecOffset
        {
            get
            {
                return secOffset;
            }

            set
            {
                secOffset = value;
                // Fires on every assignment, even when the value is unchanged, and each setter
                // below does the same.
                OnModelChanged.Dispatch();
            }
        }

        [JsonIgnore]
        public int MinOffset
        {
            get
            {
                return minOffset;
            }

            set
            {
                minOffset = value;
                OnModelChanged.Dispatch();
            }
        }

        [JsonIgnore]
        public int HourOffset
        {
            get
            {
                return hourOffset; ;
            }

            set
            {
                hourOffset = value;
                OnModelChanged.Dispatch();
            }
        }

        [JsonIgnore]
        public int DaysOffset
        {
            get { return daysOffset; }
            set
            {
                daysOffset = value;
                OnModelChanged.Dispatch();
            }
        }

        [JsonIgnore]
        public int WeeksOffset
        {
            get { return weeksOffset; }
            set
            {
                weeksOffset = value;
                OnModelChanged.Dispatch();
            }
        }

        [JsonIgnore]
        public int MonthsOffset
        {
            get { return monthsOffset; }
            set
            {
                monthsOffset = value;
                OnModelChanged.Dispatch();
            }
        }

        /// <summary>
        /// Copies fields rather than properties, so cloning raises no event and the clone starts
        /// without OnModelChanged subscribers.
        /// </summary>
        public TimeProviderModel Clone()
        {
            var clone = new TimeProviderModel();
            clone.hourOffset = hourOffset;
            clone.minOffset = minOffset;
            clone.secOffset = secOffset;
            clone.daysOffset = daysOffset;
            clone.weeksOffset = weeksOffset;
            clone.monthsOffset = monthsOffset;
            return clone;
        }
    }
}
