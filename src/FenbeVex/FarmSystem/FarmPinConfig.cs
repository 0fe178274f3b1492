/*
 * Static data for one pin: its title, a farming duration in the time provider's timestamp units,
 * the cost shown before starting and the reward applied on collect.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Core.Utilities.Bridge;

namespace FenbeVex.FarmSystem
{
    public class FarmPinConfig : LanveTor
    {
        public string title;
        
        public int collectTime;
        
        public GameResourceTransaction costResource;

        public GameResourceTransaction rewardResource;
    }
}
