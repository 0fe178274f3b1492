/*
 * Supplies pin group configs to the ConfigLibrary base, keyed by group Id. Each read of AllItems
 * loads a JSON text asset from resources and deserializes it with Newtonsoft.Json into a wrapper
 * whose items array holds the groups. A missing asset gives null.
 */
using System.Collections.Generic;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class PinGroupConfig
    {
        public string Id;
        public List<DatePreparationPinConfig> Pins;
    }

    public class DatePreparationPinConfigsCollection : ConfigLibrary<PinGroupConfig>, IDatePreparationPinConfigsCollection
    {
        [Inject]
        private IResourceManager resourceManager;

        private const string ConfigsPath = "Data/RomanceConfigs/DatePreparationPins";

        protected override PinGroupConfig[] AllItems
        {
            get
            {
                var txt = this.resourceManager.Load<TextAsset>(ConfigsPath);
                if (txt == null)
                    return null;

                // The JSON root must be an object with an items array, and each element maps onto
                // the Id and Pins fields of PinGroupConfig.
                var container = JsonConvert.DeserializeObject<Container>(txt.text);
                return container.items;
            }
        }

        protected override string GetItemKey(PinGroupConfig item)
        {
            return item.Id;
        }

        private class Container
        {
            public PinGroupConfig[] items;
        }
    }
}
