/*
 * Holds fields for a romance model and a character id. As written, GetTraits yields null, and
 * CreateTraitWrapper returns a wrapper with default fields whatever data it receives.
 */
using FenbeVex.IoC;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTraitCharacterModel
    {
        private RomanceModel romanceModel;
        private string characterId;

        public RomanceTraitCharacterModel()
        {
        }

        public void Init(string characterId)
        {
        }

        private IList<RomanceTraitWrapper> GetTraits()
        {
            return null;
        }

        private RomanceTraitWrapper CreateTraitWrapper(RomanceTraitData traitData)
        {
            return new RomanceTraitWrapper();
        }
    }
}
