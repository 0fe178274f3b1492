/*
 * Tracks romance errands by id in two serialized lists: errands offered for starting and errands
 * already running. Configs are resolved by id from the array passed to Init, so Init must run
 * before any lookup, and timeProvider must be injected before an errand starts. Offers are limited
 * to one per errand type. Running errands are limited to one per character and one per errand id.
 */
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using FenbeVex.Common.Exceptions;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.Localization;
using Newtonsoft.Json;

namespace FenbeVex.RomanceSystem
{

    public class RomanceErrandModel : ICloneable<RomanceErrandModel>
    {
        [Inject] private ITimeProvider timeProvider;
        
        // capacity of available errand to start
        [JsonIgnore]
        public int capacity => validAvailableErrandTypes.Count;

        /// <summary>
        /// Offered errand ids. capacity is the count of valid types, two as declared below, which
        /// caps this list at one per type.
        /// </summary>
        [JsonProperty]
        private List<string> avaibableErrands = new List<string>();
        [JsonProperty]
        private List<RomanceErrandData> activeErrands = new List<RomanceErrandData>();

        /// <summary>
        /// Not serialized, and filled only by Init.
        /// </summary>
        private RomanceErrandConfig[] errandConfigs;

        public RomanceErrandModel()
        {
            
        }

        public void Init(RomanceErrandConfig[] errands)
        {
            errandConfigs= errands;
        }

        /// <summary>
        /// Copies both id lists but not the configs or the injected time provider, so a clone needs
        /// Init and injection before lookups or starts.
        /// </summary>
        public RomanceErrandModel Clone()
        {
            var model = new RomanceErrandModel();
            model.avaibableErrands = avaibableErrands.CloneSimpleList();
            model.activeErrands = activeErrands.CloneList();
            return model;
        }

        // to start a errand for a character, errand has to be in available list first
        public IList<RomanceErrandConfig> GetAvailableErrands()
        {
            // Each id is resolved through GetConfig, so the result follows the order of the offer
            // list.
            return avaibableErrands.Select(id => GetConfig(id)).ToList();
        }

        /// <summary>
        /// Checks run in order: duplicate id, full list, then same type already offered, and each
        /// failure throws InvalidDataException. With a LONG errand offered, adding a SHORT one
        /// passes, while a second LONG one fails the type check.
        /// </summary>
        public void AddAvailableErrand(RomanceErrandConfig item)
        {
            if (avaibableErrands.Contains(item.id))
            {
                throw new InvalidDataException
                    ($"item with it {item.id} is already in the list of errands to start");
            }

            if (avaibableErrands.Count >= capacity)
            {
                throw new InvalidDataException($"cannot add more errands to stat because max capacity of errands {avaibableErrands.Count} is reached");
            }

            if (HasAvailableErrandWithSameType(item))
            {
                throw new InvalidDataException($"cannot add errand to list of available because there is already one with the same type {item.type}");
            }
            
            avaibableErrands.Add(item.id);
        }

        public RomanceErrandConfig GetConfig(string id)
        {
            return errandConfigs.Find(x => x.id == id);
        }
        
        public List<RomanceErrandConfig> GetConfigs(ErrandType missingType)
        {
            // Returns every config whose type matches the given one.
            return errandConfigs.FindAll(config => config.type == missingType).ToList();
        }

        /// <summary>
        /// Looks up each offered id's config and compares types, returning true on the first match.
        /// </summary>
        public bool HasAvailableErrandWithSameType(RomanceErrandConfig item)
        {
            foreach(var availableErrandId in avaibableErrands)
            {
                var config = GetConfig(availableErrandId);
                if (config.type == item.type)
                {
                    return true;
                }
            }
            return false;
        }

        // returns which types of errands are missing, compare with available errand
        public List<ErrandType> GetMissingAvailableErrandTypes()
        {
            // get types of valid errands
            var missingTypes = validAvailableErrandTypes.ToList();

            // create a list of available errand
            var availableErrands = GetAvailableErrands();

            // foreach existing errand, remove the matching type from the missing types
            foreach(var errand in availableErrands)
            {
                // Remove drops one occurrence for each offered errand. With LONG and SHORT valid
                // and one LONG errand offered, the result is SHORT alone.
                missingTypes.Remove(errand.type);
            }
            
            return missingTypes;
        }

        public bool CanStartErrandForCharacter(RomanceErrandConfig errand, string characterId)
        {
            // False when the character already runs any errand, or when this errand id is running
            // for anyone.
            return activeErrands.Contains(e => e.characterId == characterId || e.id == errand.id) == false;
        }

        // start errand for character from errand available list
        public void StartErrandForCharacter(RomanceErrandConfig errand, string characterId)
        {
            if (CanStartErrandForCharacter(errand, characterId) == false)
            {
                throw new Exception($"cannot start errand {errand.id} for character {characterId}");
            }

            // The errand becomes collectable one duration after now: a timestamp of 1000 and a
            // duration of 300 give 1300.
            var activeErrand = new RomanceErrandData
            {
                id = errand.id,
                characterId = characterId,
                collectableAt = timeProvider.Timestamp + errand.duration,
            };
            
            activeErrands.Add(activeErrand);
        }

        public List<RomanceErrandData> GetActiveErrands()
        {
            // Returns the live list, not a copy, so changes made by callers change the model.
            return activeErrands;
        }

        /// <summary>
        /// Static and shared by every instance; its count sets capacity.
        /// </summary>
        public static List<ErrandType> validAvailableErrandTypes = new List<ErrandType>()
        {
            ErrandType.LONG,
            ErrandType.SHORT,
        };
    }
}
