using System;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.UserResourceEngine.Models
{
    [Serializable]
    public sealed class GamePlayerImageItemTransaction : BaseGameTransaction
    {
        /// <summary>
        /// name of the home item e.g.style_country_rules_of_cooking/t_style_01_1, character_category_vest/s_vest_01_1
        /// </summary>
        public HomeItemConfig item;
    }
}
