/*
 * Serializable career save data: one CareerTypeStorage per CareerType, plus pin progress and spent
 * energy for each job, keyed by the job config's Id. Storage slots and job entries are created on
 * first access, so the getters can add entries. ClearJobData drops a job's entry, so its counters
 * start again from zero. Clone copies the array through CloneArray and rebuilds the metadata
 * dictionary with new entries.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.GameLifecycle;
using FenbeVex.Patterns;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.CareerSystem
{
    [Serializable]
    public class CareerJobMetadata
    {
        public int PinsProgress;
        public int SpentEnergy;
    }
    
    [Serializable]
    public class CareerLocalStorageEntity : ICloneable<CareerLocalStorageEntity>, ICareerLocalStorageEntity
    {
        /// <summary>
        /// Sized to the number of CareerType values and indexed by each value's int, so GetSotage
        /// expects the enum's values to run from 0 to count-1.
        /// </summary>
        public CareerTypeStorage[] CareerTypeStorageCollection = new CareerTypeStorage[Enum.GetValues(typeof(CareerType)).Length];

        public Dictionary<String, CareerJobMetadata> jobsMetadata = new Dictionary<string, CareerJobMetadata>();

        public CareerLocalStorageEntity Clone()
        {
            var clone = new CareerLocalStorageEntity();
            clone.CareerTypeStorageCollection = CareerTypeStorageCollection.CloneArray();
            // The dictionary and its CareerJobMetadata entries are copied,
            // so changing progress on the clone leaves the original as it was.
            clone.jobsMetadata = new Dictionary<string, CareerJobMetadata>(jobsMetadata.Count);
            foreach (var pair in jobsMetadata)
            {
                clone.jobsMetadata[pair.Key] = new CareerJobMetadata { PinsProgress = pair.Value.PinsProgress, SpentEnergy = pair.Value.SpentEnergy };
            }
            return clone;
        }


        /// <summary>
        /// A null slot, as in fresh data, is filled with a new CareerTypeStorage and kept, so later
        /// calls return the same instance.
        /// </summary>
        public CareerTypeStorage GetSotage(CareerType type)
        {
            int index = (int) type;
            if (CareerTypeStorageCollection[index] == null)
            {
                CareerTypeStorageCollection[index] = new CareerTypeStorage();
            }
            
            return CareerTypeStorageCollection[index];
        }

        /// <summary>
        /// The value is added as given, so a negative value lowers the progress.
        /// </summary>
        public void IncrementJobProgress(CareerJobConfig config, int value)
        {
            var metadata = GetMetadata(config);
            metadata.PinsProgress += value;
        }

        public int GetPinsProgress(CareerJobConfig config)
        {
            var metadata = GetMetadata(config);
            return metadata.PinsProgress;
        }

        public void IncrementJobSpentEnergy(CareerJobConfig config, int value)
        {
            var metadata = GetMetadata(config);
            metadata.SpentEnergy += value;
        }

        public void ClearJobData(CareerJobConfig config)
        {
            jobsMetadata.Remove(config.Id);
        }

        public int GetJobSpentEnergy(CareerJobConfig config)
        {
            var metadata = GetMetadata(config);
            return metadata.SpentEnergy;
        }

        /// <summary>
        /// A missing Id gets a zeroed entry that is stored before it is returned, so the getters
        /// create entries as well. For example, GetPinsProgress on an unseen job returns 0 and
        /// leaves an entry behind.
        /// </summary>
        CareerJobMetadata GetMetadata(CareerJobConfig config)
        {
            CareerJobMetadata result;
            if (jobsMetadata.TryGetValue(config.Id, out result))
            {
                return result;
            }

            result = new CareerJobMetadata();
            jobsMetadata[config.Id] = result;
                
            return result;
        }
    }
}
