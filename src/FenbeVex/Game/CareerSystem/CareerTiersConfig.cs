using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerTiersConfig : LanveTor
    {
        public int[] JobTier;
        public int[] MaxFollowers;
    }
}
