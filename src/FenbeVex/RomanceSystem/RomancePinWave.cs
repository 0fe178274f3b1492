/*
 * Holds one wave of romance date pins. Init turns each wrapper into a RomanceDatePinModel, injects
 * it, logs each pin's trait influence against the character's traits, and sizes a finished-flag
 * array to match. FinishItem then marks pins by index and raises OnWaveFinish once the required
 * number of distinct pins is finished. Init has to run before PinModels or FinishItem are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Controller;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.DynamicPins;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinWave : IPinWave<ISimpleFinitePinModel>
    {
        public event Action OnWaveFinish;

        [Inject]
        private IContainer container;
        [Inject]
        IRomanceTraitsHelper traitsHelper;
        [Inject]
        IRomanceCharactersLibrary romanceCharacters;

        private bool[] finishedItems;
        private IList<ISimpleFinitePinModel> pinModelsCached;
        private IList<RomanceDatePinModel> pinModels;
        private int pinsToFinish;
        private RomanceCharacter romanceCharacter;

        public IList<ISimpleFinitePinModel> PinModels => pinModelsCached;

        public void Init(IEnumerable<RomancePinWrapper> pinWrappers, string characterId, int pinsToFinish)
        {
            this.pinsToFinish = pinsToFinish;
            romanceCharacter = romanceCharacters.GetConfig(characterId);

            pinModels = pinWrappers.Select((x) =>
            {
                var pinModel = new RomanceDatePinModel(x, characterId);
                container.Inject(pinModel);
                return pinModel;
            }).ToList();

            // The same model objects, typed as the interface. The list is built once, so PinModels
            // hands out one list instead of a new one per access.
            pinModelsCached = pinModels.Select((x) => (ISimpleFinitePinModel)x).ToList();

            foreach(var pm in this.pinModels)
            {
                Debug.Log(PinModelToText(pm));
            }

            int length = pinModels.Count;
            finishedItems = new bool[length];
        }

        public void FinishItem(int itemIndex)
        {
            // Finishing the same index again is ignored, so pinsToFinish drops only once per pin.
            if (finishedItems[itemIndex])
            {
                return;
            }

            finishedItems[itemIndex] = true;
            pinsToFinish--;

            // With pinsToFinish 2, the first distinct finish leaves 1 and returns, and the second
            // reaches 0 and raises the event. A start value of 0 or less raises it on the first
            // finish.
            if (pinsToFinish > 0)
                return;

            OnWaveFinish();
        }

        string PinModelToText(RomanceDatePinModel pinModel)
        {
            // Pins without traits log an empty list, and their influence is computed from the
            // empty dictionary.
            var traits = pinModel.Config.Traits ?? new Dictionary<string, string>();
            var serializedTraits = traits.Select(x => x.Key + " " + x.Value.ToString()).ToArray();
            var influence = traitsHelper.GetTraitInfluence(traits, romanceCharacter.traits);
            return $"{pinModel.Title}: [{string.Join(",", serializedTraits)}] interaction: {influence.Interaction}, points: {influence.Points}";
        }
    }
}
