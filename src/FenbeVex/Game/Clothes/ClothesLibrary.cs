/*
 * Config library over the clothing items from the injected config, with each item keyed by its
 * name.
 */
using Hollywood.Configs;
using FenbeVex.IoC;

namespace FenbeVex.Game.Clothes
{
    public class ClothesLibrary : ConfigLibrary<ClothesConfig>, IClothesLibrary
    {
        [Inject]
        private Config config;

        protected override ClothesConfig[] AllItems => config.Clothes;

        protected override string GetItemKey(ClothesConfig item)
        {
            return item.name;
        }
    }
}
