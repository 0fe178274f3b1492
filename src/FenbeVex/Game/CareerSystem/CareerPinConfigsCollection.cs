/*
 * Supplies a JSON-backed list of pin configs whose asset path is the string given at construction
 * rather than a fixed path.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerPinConfigsCollection : JsonConfigsList<DatePreparationPinConfig>, Injectable
    {
        private readonly string configsPath;

        public CareerPinConfigsCollection(string configsPath)
        {
            this.configsPath = configsPath;
        }

        protected override string AssetPath { get { return configsPath; } }
    }
}
