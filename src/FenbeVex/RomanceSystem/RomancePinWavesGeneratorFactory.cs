/*
 * Creates a RomancePinWavesGenerator for a character and a set of pins. It runs container
 * injection on the generator before returning it, so the generator's Inject fields are filled.
 */
using System.Collections.Generic;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinWavesGeneratorFactory : IRomancePinWavesGeneratorFactory
    {
        [Inject]
        private IContainer container;
        
        public IRomancePinWavesGenerator Create(string romanceCharacterId, IEnumerable<RomancePinConfig> pins)
        {
            var generator = new RomancePinWavesGenerator(romanceCharacterId, pins);
            container.Inject(generator);
            return generator;
        }
    }
}
