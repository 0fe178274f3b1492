/*
 * Serves the colours from the injected config, keyed by name; two colours with the same name make
 * the first lookup throw.
 */
using Hollywood.Configs;
using FenbeVex.IoC;

namespace FenbeVex.Game.Clothes
{
    public class ColorsLibrary : ConfigLibrary<ColorConfig>, IColorsLibrary
    {
        [Inject] private Config config;

        protected override ColorConfig[] AllItems
        {
            get { return config.Colors; }
        }

        protected override string GetItemKey(ColorConfig item)
        {
            return item.name;
        }
    }
}
