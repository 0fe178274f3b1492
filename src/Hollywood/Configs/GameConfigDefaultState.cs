/*
 * Starting values for a new player: hard currency, cash, energy, default furniture, the cap on
 * active grind quests, a default name and a default romantic interest. GlobalConfig.Init loads
 * this object as DefaultState.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.RelationshipSystem;
using UnityEngine;

namespace Hollywood.Configs
{
    public class GameConfigDefaultState : LanveTor
    {
        public int initialHardCurrency = 20;
        public int initialCash = 300;
        public int initialEnergy = 15;

        public HomeItemConfig[] defaultFurnitureItems;
        public int initialGrindQuestsActiveMaxAmount = 3;

        public string defaultName = "Angelina";

        public RomanticInterest defaultRomanticInterest;
    }
}
