/*
 * Starts a date with a character. It sets the Date state, generates the date's pin waves, sets a
 * date deadline once the tutorial is complete, records the current location's scene name on the
 * location model, and calls StateChanged. Waves follow the date config's wave list in shuffled
 * order. Each wave is filled by a generator built from the pin configs allowed at the current
 * location, which are also shuffled.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceDateCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private IRomanceTaskLibrary taskLibrary;
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private LocationConfigCollection locationConfig;

        [Inject]
        private IRomancePinConfigsCollection configsCollection;
        [Inject]
        private IRandom random;
        [Inject]
        private IRomancePinWavesGeneratorFactory wavesGeneratorFactory;
        
        private readonly CharacterConfig character;

        private readonly RomanceDateConfig date;

        public RomanceDateCommand(CharacterConfig character, RomanceDateConfig date)
        {
            this.character = character;
            this.date = date;
        }

        public override CommandResult Execute()
        {
            var data = romanceModel.GetCharacterData(character.id);

            data.dateState = RomanceDateState.Date;
            data.dateData.waves = GetWaves();

            // During the tutorial no deadline is written, so dateTimestamp keeps its earlier
            // value. RomanceEndDateCommand likewise skips its deadline check until the tutorial is
            // complete.
            if (romanceModel.TutorialModel.isComplete)
            {
                data.dateData.dateTimestamp = timeProvider.Timestamp + romanceModel.Config.dateTime;
            }
            
            SaveLastQuestsLastScene();
            
            romanceModel.StateChanged();
            return new CommandResult(true, true);
        }

        /// <summary>
        /// The local variable shadows the injected field of the same name, which is why the field
        /// is reached through this.
        /// </summary>
        private void SaveLastQuestsLastScene()
        {
            var locationConfig = this.locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
            locationModel.QuestCurrentLocationId = locationConfig.SceneName;
        }

        private List<RomanceDatePinsWave> GetWaves()
        {
            // Pin configs are filtered by MeetRequirements before shuffling, so the generator
            // receives only configs allowed at the current location, in random order.
            var generator = wavesGeneratorFactory.Create(character.id, random.Shuffle(configsCollection.Configs.Where(MeetRequirements)));
            
            var waves = new List<RomanceDatePinsWave>();
            foreach (var wave in random.Shuffle(date.waves))
            {
                // Each wave passes its four pin slots, Pin1 to Pin4, in order. The generator's
                // output is copied into a new list that is stored with the wave.
                var wavePins = generator.GenerateWave(new[] {wave.Pin1, wave.Pin2, wave.Pin3, wave.Pin4});
                var pins = new RomanceDatePinsWave
                {
                    pins = new List<RomancePinConfig>(wavePins)
                };
                
                waves.Add(pins);
            }

            return waves;
        }

        /// <summary>
        /// A config with a null DontShowIn list is allowed everywhere. Otherwise it is excluded
        /// when that list contains the current location id, not a scene name.
        /// </summary>
        private bool MeetRequirements(RomancePinConfig config)
        {
            if(config.DontShowIn == null)
                return true;
            
            var scene = locationModel.CurrentLocationId;
            return !config.DontShowIn.Contains(scene);
        }
    }
}
