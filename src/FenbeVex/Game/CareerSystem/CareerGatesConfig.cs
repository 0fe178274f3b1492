/*
 * Parallel follower thresholds and required story episodes; CareerGatesModel requires equal,
 * non-empty lengths.
 */
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerGatesConfig : LanveTor
    {
        public int[] MaxFollowers;
        public int[] StoryEpisode;
    }
}
