/*
 * Supplies every RomanceTaskConfig under the resource folder Data/RomanceConfigs/RomanceTasks to
 * the ConfigLibrary base, keyed by each asset's name. The configs are reloaded through the
 * resource manager each time AllItems is read. The name key is the same one PredateCharacterModel
 * uses to look up saved task data.
 */
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTaskLibrary : ConfigLibrary<RomanceTaskConfig>, IRomanceTaskLibrary
    {
        [Inject]
        private IResourceManager resourceManager;

        protected override RomanceTaskConfig[] AllItems
        {
            get
            {
                return this.GetAllItems();
            }
        }

        protected override string GetItemKey(RomanceTaskConfig item)
        {
            return item.name;
        }

        private RomanceTaskConfig[] GetAllItems()
        {
            const string path = "Data/RomanceConfigs/RomanceTasks";
            var result = this.resourceManager.LoadAll<RomanceTaskConfig>(path, false);

            return result;
        }
    }
}
