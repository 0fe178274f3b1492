/*
 * Config library over the clothes categories from the injected config, with each entry keyed by
 * its name.
 */
using Hollywood.Configs;
using FenbeVex.IoC;

namespace FenbeVex.Game.Clothes
{
    public class ClothesCategoriesLibrary : ConfigLibrary<ClothesCategoryConfig>, IClothesCategoriesLibrary
    {
        [Inject]
        private Config config;

        /// <summary>
        /// The array is read from the injected config each time the property is accessed.
        /// </summary>
        protected override ClothesCategoryConfig[] AllItems => config.ClothesCategories;

        protected override string GetItemKey(ClothesCategoryConfig item)
        {
            return item.name;
        }
    }
}
