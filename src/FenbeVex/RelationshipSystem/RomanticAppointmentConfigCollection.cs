/*
 * Indexes romantic appointment configs by asset name and keeps one reward entry and one time entry
 * per pool type. Construction builds the map and stamps each config with the time of its pool
 * type. It throws on duplicate names or on a pool type with no time. ValidateRomanceConfig is a
 * separate check, requiring exactly three reward and time entries and a non-empty reward list and
 * positive time for each of Short, Medium and Long. GetConfig and GetReward throw when no match
 * exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    [Serializable]
    public class RomanticAppointmentConfigCollection
    {
        /// <summary>
        /// Also serves as the required number of reward and time entries.
        /// </summary>
        const int MAX_AVAILABLE_APPOINTMENTS = 3;

        RomanticAppointmentReward[] rewards;
        RomanticAppointmentTime[] time;
        Dictionary<string, RomanticAppointmentConfig> configsMap = new Dictionary<string, RomanticAppointmentConfig>();

        public RomanticAppointmentConfigCollection(RomanticAppointmentConfig[] configs, RomanticAppointmentReward[] rewards, RomanticAppointmentTime[] time)
        {
            this.rewards = rewards;
            this.time = time;
            // The time array must be assigned before CreateCollection, which reads it to stamp
            // configs.
            CreateCollection(configs);
        }

        public Dictionary<string, RomanticAppointmentConfig> ConfigsMap { get { return configsMap; } }
        public int MaxAvailableAppointments { get { return MAX_AVAILABLE_APPOINTMENTS; } }

        public void ValidateRomanceConfig()
        {
            if (rewards == null || rewards.Length != MAX_AVAILABLE_APPOINTMENTS) {
                throw new Exception("no romantic appointment reward set");
            }
            var types = new[] { AppointmentPoolType.Short, AppointmentPoolType.Medium, AppointmentPoolType.Long };
            foreach (var type in types)
            {
                // The count check alone is not enough. For example, entries [Short, Short, Long]
                // have length 3 but fail here because Medium is missing.
                var reward = rewards.Find(x => x.poolType == type);
                if (reward == null)
                {
                    throw new Exception(string.Format("romantic appointment rewards for type {0} is missing", type));
                }
                if (reward.rewards == null || reward.rewards.Count == 0)
                {
                    throw new Exception(string.Format("romantic appointment rewards for type {0} is empty", type));
                }
            }

            if (time == null || time.Length != MAX_AVAILABLE_APPOINTMENTS) {
                throw new Exception("no romantic appointment times set");
            }
            foreach (var type in types)
            {
                var time = this.time.Find(x => x.poolType == type);
                if (time == null)
                {
                    throw new Exception(string.Format("romantic appointment time for type {0} is missing", type));
                }
                // A time of zero is rejected along with negative times.
                if(time.time <= 0)
                {
                    throw new Exception(string.Format("romantic appointment time for type {0} is 0 or negative", type));
                }
            }
        }

        public RomanticAppointmentConfig GetConfig(RomanticAppointmentVO vo)
        {
            RomanticAppointmentConfig config;
            if (!configsMap.TryGetValue(vo.id, out config))
            {
                throw new Exception(string.Format("cannot find config for vo {0}", vo.id));
            }
            return config;
        }

        void CreateCollection(RomanticAppointmentConfig[] configs)
        {
            var timeForPoolType = new Dictionary<AppointmentPoolType, int>();
            foreach (var timeConfig in time)
            {
                // Dictionary.Add throws if two time entries share a pool type.
                timeForPoolType.Add(timeConfig.poolType, timeConfig.time);
            }
            foreach (var config in configs)
            {
                // The asset name is the id that GetConfig matches against vo.id.
                if (configsMap.ContainsKey(config.name))
                {
                    throw new Exception(string.Format("config exists already in the list with the same id {0}", config.name));
                }
                configsMap.Add(config.name, config);
                var time = 0;
                if (!timeForPoolType.TryGetValue(config.appointmentPoolType, out time))
                {
                    throw new Exception("cannot find time for type " + config.appointmentPoolType);
                }
                // Overwrites the runtime-only time field on the shared config asset.
                config.time = time;
            }
        }

        public RomanticAppointmentReward GetReward(RomanticAppointmentConfig config)
        {
            // Returns the first entry matching the config's pool type.
            var reward = rewards.Find(x => x.poolType == config.appointmentPoolType);
            if (reward == null)
            {
                throw new Exception("cannot find reward for pooltype:" + config.appointmentPoolType);
            }
            return reward;
        }
    }
}
