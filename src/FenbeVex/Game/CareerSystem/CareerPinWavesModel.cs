/*
 * Chooses which date-preparation pin configs a career job still needs, based on how much of the
 * job's quest energy is already spent, and hands them out in waves of up to four pins. Init must
 * run first: it picks the configs and loads them into the bag that GetNext draws from. Each wave
 * gets its pin models and is injected. It is subscribed so that finished pins raise FinishedPins
 * and OnPinFinished, and a finished wave is detached. Configs a wave did not use can go back
 * through Recycle.
 */
namespace FenbeVex.Game.CareerSystem
{
    using System;
    using System.Collections.Generic;
    using FenbeVex.Core.Utilities.Extensions.Collections;
    using FenbeVex.Game.DynamicPins;
    using FenbeVex.Game.DynamicPins.FinitePin;
    using FenbeVex.IoC;
    using FenbeVex.RomanceSystem;
    using FenbeVex.Utilities;
    using FenbeVex.Utilities.RandomGenerators;
    using Hollywood.Models;
    using RomanceSystem;

    public class CareerPinWavesModel : IPinWavesModel<ISimpleFinitePinModel>, IRecycler
    {
        /// <summary>
        /// This is the upper bound on pins per wave. The last wave holds whatever is left, so six
        /// selected configs give waves of four and two.
        /// </summary>
        private const int PinsInWave = 4;

        public event Action OnPinFinished;

        [Inject] private IRandomGenerator random;

        [Inject] private GlobalModel globalModel;

        [Inject] private IContainer container;

        [Inject] private ICareerLocalStorageEntity storage;
        
        private readonly ItemsBag<DatePreparationPinConfig> pinsBag = new ItemsBag<DatePreparationPinConfig>();

        private DatePreparationPinWave currentWave;
        
        private readonly IEnumerable<DatePreparationPinConfig> pinConfigs;
        private readonly CareerJobConfig jobConfig;

        public int WavesLeft { get; private set; }

        public int FinishedPins { get; private set; }

        public int TotalPins { get; private set; }

        private int totalPinsToFinish;

        private string pinsGroupId;

        public int QuestEnergy => jobConfig.QuestEnergy;
        
        /// <summary>
        /// Read from storage on every access, so it reflects energy recorded since the last read.
        /// </summary>
        public int SpentEnergy => storage.GetJobSpentEnergy(jobConfig);

        public CareerPinWavesModel(
            IEnumerable<DatePreparationPinConfig> pinConfigs,
            CareerJobConfig jobConfig)
        {
            this.pinConfigs = pinConfigs;
            this.jobConfig = jobConfig;
        }

        public void Init(int finishedPins = 0)
        {
            var shuffledConfigs = GetShuffledConfigsBasedOnEnergy();
            
            // Counts pins finished before this Init as well as the newly selected ones, e.g. 3
            // finished plus 5 selected gives 8.
            TotalPins = finishedPins + shuffledConfigs.Count;
            FinishedPins = finishedPins;

            // to clear previous if available
            pinsBag.Reset(shuffledConfigs);
        }

        public void Dispose()
        {
            if ( currentWave != null )
            {
                UninitWave( ref currentWave );
            }
        }

        /// <summary>
        /// Returns null once the bag is empty, meaning no waves remain.
        /// </summary>
        public IPinWave<ISimpleFinitePinModel> GetNext()
        {
            if (pinsBag.Count == 0)
            {
                return null;
            }

            var pinWrappers = new List<DatePreparationPinWrapper>();
            for ( var i = 0; i < PinsInWave && pinsBag.Count > 0; i++ )
            {
                pinWrappers.Add( new DatePreparationPinWrapper
                {
                    Config = pinsBag.Get(null)
                    ,Data = new DatePreparationPinData()
                } );
            }

            var pins = pinWrappers.Select(x =>
                BuildPinModel(x)).ToList();

            var wave = new DatePreparationPinWave();
            container.Inject( wave );
            wave.Init( this
                , pins );
            wave.OnPinFinish += OnPinFinishHandler;
            wave.OnWaveFinish += OnWaveFinishHandler;

            // Only the latest wave is kept, so Dispose and the wave-finish handler act on this
            // one.
            currentWave = wave;

            return wave;
        }
        
        private void OnPinFinishHandler()
        {
            FinishedPins++;

            OnPinFinished.Dispatch();
        }

        private void OnWaveFinishHandler()
        {
            UninitWave( ref currentWave );
        }

        /// <summary>
        /// Taken by ref so that the caller's field itself is set to null after the handlers are
        /// removed.
        /// </summary>
        private void UninitWave( ref DatePreparationPinWave wave )
        {
            wave.OnPinFinish -= OnPinFinishHandler;
            wave.OnWaveFinish -= OnWaveFinishHandler;
            wave = null;
        }

        /// <summary>
        /// Configs go back through PutFirst so a later GetNext can draw them again.
        /// </summary>
        public void Recycle(IEnumerable<DatePreparationPinConfig> unusedPins)
        {
            foreach ( var pin in unusedPins )
            {
                pinsBag.PutFirst( pin );
            }
        }

        private DatePreparationPinModel BuildPinModel( DatePreparationPinWrapper wrapper )
        {
            // Each pin gets its own progress and finish commands, bound to this job's config.
            var commandProgress = new CareerPinProgressCommand(jobConfig);
            var commandFinish = new CareerPinFinishCommand(jobConfig);
            var pin = new DatePreparationPinModel(wrapper, commandProgress, commandFinish);
            container.Inject( pin );

            return pin;
        }
        
        /// <summary>
        /// Shuffles a copy of the configs and walks it from the last index down. It adds each
        /// config whose energy still fits between SpentEnergy and QuestEnergy, skips any that would
        /// overshoot, and stops once the sum equals QuestEnergy. Example: quest 10, spent 4,
        /// shuffled energies 3, 5, 2, 4. From the end, 4 makes 8, 2 makes 10, and the loop stops
        /// with two configs chosen.
        /// </summary>
        private IList<DatePreparationPinConfig> GetShuffledConfigsBasedOnEnergy()
        {
            var shuffleConfigs = new List<DatePreparationPinConfig>(pinConfigs);
            shuffleConfigs.RandomShuffle();

            var activeConfig = new List<DatePreparationPinConfig>();
            var sumOfEnegry = SpentEnergy;

            for (var i = shuffleConfigs.Count - 1; i >= 0; i--)
            {
                var config = shuffleConfigs[i];

                if (sumOfEnegry + config.Energy > QuestEnergy)
                {
                    continue;
                }

                activeConfig.Add(config);
                sumOfEnegry += config.Energy;
                
                if (sumOfEnegry == QuestEnergy)
                {
                    break;
                }
            }

            return activeConfig;
        }
    }
}
