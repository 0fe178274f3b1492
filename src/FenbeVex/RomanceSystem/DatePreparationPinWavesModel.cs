/*
 * Deals a shuffled pin group out in waves of up to four and counts finished pins. Init looks up
 * the group by id, shuffles its pins and fills the bag. GetNext draws configs from the bag and
 * wraps each one in a model with its own command. It then injects and initialises a new wave and
 * subscribes to it. Each pin finish in the wave increments FinishedPins and raises OnPinFinished.
 * The wave finish unsubscribes and clears the current wave. Configs handed back through Recycle
 * are put into the bag with PutFirst.
 */
using System;
using System.Linq;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.DynamicPins;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using Hollywood.Models;

namespace FenbeVex.RomanceSystem
{
    public class DatePreparationPinWavesModel : IPinWavesModel<ISimpleFinitePinModel>, IRecycler
    {
        /// <summary>
        /// Upper limit per wave. Ten pins with no recycling give waves of 4, 4 and 2, and the
        /// fourth GetNext returns null.
        /// </summary>
        private const int PinsInWave = 4;
        
        [Inject]
        private IRandomGenerator random;

        [Inject]
        private GlobalModel globalModel;

        [Inject]
        private IContainer container;

        [Inject]
        private IDatePreparationPinConfigsCollection configsCollection;
        
        public event Action OnPinFinished;
        
        public int WavesLeft { get; private set; }
        /// <summary>
        /// Can start above zero through Init's finishedPins argument, so progress resumes where it
        /// left off.
        /// </summary>
        public int FinishedPins { get; private set; }
        public int TotalPins { get; private set; }
        
        private DatePreparationPinWave currentWave;
        private System.Collections.Generic.IEnumerable<RomancePinConfig> pinConfigs;
        private int totalPinsToFinish;
        private readonly ItemsBag<DatePreparationPinConfig> pinsBag = new ItemsBag<DatePreparationPinConfig>();
        
        /// <summary>
        /// TotalPins is always the full group size, whatever finishedPins is passed.
        /// </summary>
        public void Init(string pinsGroupId, int finishedPins = 0)
        {
            var pinGroup = configsCollection.GetConfig(pinsGroupId);
            var pins = random.Shuffle(pinGroup.Pins);
            TotalPins = pins.Count;
            FinishedPins = finishedPins;
            pinsBag.Reset(pins);
        }

        public void Dispose()
        {
            // UninitWave dereferences the wave, so it runs only when a wave is live.
            if (currentWave != null)
            {
                UninitWave(ref currentWave);
            }
        }

        public IPinWave<ISimpleFinitePinModel> GetNext()
        {
            // Returning null is how the flow controller learns that no waves remain.
            if (pinsBag.Count == 0)
            {
                return null;
            }

            var wrappers = new System.Collections.Generic.List<DatePreparationPinWrapper>();

            // The loop stops early when the bag runs out, so the last wave may hold fewer than
            // four pins.
            for (var i = 0; i < PinsInWave && pinsBag.Count > 0; i++)
            {
                wrappers.Add(new DatePreparationPinWrapper
                {
                    Config = pinsBag.Get(null),
                    Data = new DatePreparationPinData()
                });
            }
            
            var models = wrappers.ConvertAll(BuildPinModel);
            var result = new DatePreparationPinWave();
            
            // Injection happens before Init, so the wave's injected fields are set before it is
            // used.
            container.Inject(result);
            result.Init(this, models);

            result.OnPinFinish += OnPinFinishHandler;
            result.OnWaveFinish += OnWaveFinishHandler;
            
            currentWave = result;
            
            return result;
        }

        public void Recycle(System.Collections.Generic.IEnumerable<DatePreparationPinConfig> unusedPins)
        {
            foreach (var config in unusedPins)
            {
                pinsBag.PutFirst(config);
            }
        }

        private void OnPinFinishHandler()
        {
            FinishedPins++;
            OnPinFinished.Dispatch();
        }

        private void OnWaveFinishHandler()
        {
            UninitWave(ref currentWave);
        }

        /// <summary>
        /// Passed by ref so the caller's field, not just a local copy, is set to null.
        /// </summary>
        private void UninitWave(ref DatePreparationPinWave wave)
        {
            wave.OnPinFinish -= OnPinFinishHandler;
            wave.OnWaveFinish -= OnWaveFinishHandler;
            wave = null;
        }
        
        /// <summary>
        /// Each pin gets its own command instance, and the model is injected after it is built.
        /// </summary>
        private DatePreparationPinModel BuildPinModel(DatePreparationPinWrapper wrapper)
        {
            var command = new DatePreparationRomancePinCommand();
            var pinModel = new DatePreparationPinModel(wrapper, command);
            container.Inject(pinModel);
            return pinModel;
        }
    }
}
