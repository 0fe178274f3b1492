/*
 * Indexes location configs by scene name for lookup and remembers the one whose scene type is
 * HomeOffice. Init must run before GetLocationConfig or HomeOfficeLocation return anything.
 */
using FenbeVex.SceneSystem;
using System.Collections.Generic;

namespace FenbeVex.LocationSystem
{
    public class LocationConfigCollection
    {
        private LocationConfig homeOffice;
        private readonly Dictionary<string, LocationConfig> locationNameToConfig = new Dictionary<string, LocationConfig>();

        public LocationConfig[] locations { get; private set; }

        /// <summary>
        /// Dictionary.Add throws on a repeated scene name, and the dictionary is never cleared, so
        /// a second Init with the same configs also throws. If several configs are HomeOffice, the
        /// last one wins.
        /// </summary>
        public void Init(LocationConfig[] locations)
        {
            this.locations = locations;
            foreach(var location in locations)
            {
                locationNameToConfig.Add(location.sceneName, location);
                if (location.sceneType == SceneType.HomeOffice)
                {
                    homeOffice = location;
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown scene name but throws for a null one.
        /// </summary>
        public LocationConfig GetLocationConfig(string sceneName)
        {
            LocationConfig config = null;
            
            if(sceneName != null)
            {
                locationNameToConfig.TryGetValue(sceneName, out config);
            }
            else
            {
                throw new System.Exception("Requested sceneName is null " + sceneName);
            }

            return config;
        }

        public LocationConfig HomeOfficeLocation => homeOffice;
    }
}
