/*
 * Read-only view over a pin's config and its mutable state object. StartTime is read live, so
 * commands that change that same object are seen at once.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.FarmSystem
{
    public class FarmPinDataWrapper
    {
        private FarmPinConfig config;
        
        public FarmPinDataWrapper(FarmPinConfig config, FarmPinStateData stateData)
        {
            this.config = config;
            this.StateData = stateData;
        }

        public GameResourceTransaction CostTransaction => config.costResource;
        
        public GameResourceTransaction RewardTransaction => config.rewardResource;

        public string Title => config.title;

        public int CollectTime => config.collectTime;

        public int StartTime => StateData.startTime;

        /// <summary>
        /// The pin id is the config's name, which the commands use as the key into the state
        /// dictionary.
        /// </summary>
        public string Id => config.name;
        
        public FarmPinStateData StateData { get; private set; }
    }
}
