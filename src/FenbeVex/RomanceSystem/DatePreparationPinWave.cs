/*
 * Tracks which pins of one wave are finished and signals when the last one finishes. Init must run
 * before FinishItem. It fixes the pin count and builds a flag array indexed the same way as the
 * model list. The first finish of each index raises OnPinFinish. The finish that brings the count
 * to zero also raises OnWaveFinish. It then passes the configs of any entries not flagged as
 * finished to the parent recycler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Game.DynamicPins;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class DatePreparationPinWave : IPinWave<ISimpleFinitePinModel>
    {
        /// <summary>
        /// The wave completes when the remaining count reaches this value.
        /// </summary>
        private const int FinishWithPinsNumber = 0;

        [Inject]
        private IContainer container;
        
        public event Action OnWaveFinish;
        public event Action OnPinFinish;

        private IRecycler parent;
        /// <summary>
        /// Kept in parallel with pinModels, so a repeated finish of the same index can be detected.
        /// </summary>
        private bool[] finishedItems;
        private IList<ISimpleFinitePinModel> pinModelsCached;
        private IList<DatePreparationPinModel> pinModels;
        /// <summary>
        /// Starts at the list size and drops by one per distinct finished index. With 4 pins it
        /// goes 4, 3, 2, 1, 0, and the fourth distinct finish completes the wave.
        /// </summary>
        private int pinsCount;
        
        public IList<ISimpleFinitePinModel> PinModels => pinModelsCached;

        public void Init(IRecycler parent, IList<DatePreparationPinModel> pinModels)
        {
            this.parent = parent;
            this.pinModels = pinModels;
            // Copy typed as the interface, exposed through PinModels for consumers that only know
            // ISimpleFinitePinModel.
            pinModelsCached = pinModels.Select(x => (ISimpleFinitePinModel)x).ToList();
            pinsCount = pinModels.Count;
            finishedItems = new bool[pinsCount];
        }

        public void FinishItem(int itemIndex)
        {
            // A repeated call for an index is ignored, so the counter is never decremented twice
            // for one pin.
            if (finishedItems[itemIndex])
            {
                return;
            }

            finishedItems[itemIndex] = true;
            pinsCount--;
            OnPinFinish();
            
            if (pinsCount != FinishWithPinsNumber)
            {
                return;
            }
            
            // Wave listeners run before the unused configs are recycled.
            OnWaveFinish();

            var unusedPins = new List<DatePreparationPinConfig>();

            for (var i = 0; i < pinModels.Count; i++)
            {
                if (finishedItems[i])
                {
                    continue;
                }
                
                unusedPins.Add(pinModels[i].Config);
            }
            
            parent.Recycle(unusedPins);
        }
    }
}
