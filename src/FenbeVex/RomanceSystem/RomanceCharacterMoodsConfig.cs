/*
 * Holds the array of mood entries for romance characters on a LanveTor-derived holder.
 */
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceCharacterMoodsConfig : LanveTor
    {
        public RomanceCharacterMoodConfig[] moods;
    }
}
