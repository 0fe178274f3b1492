/*
 * Serializable transaction carrying only a float level, which defaults to 1.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.UserResourceEngine.Models
{
    [Serializable]
    public class EnergyRefillTransaction : BaseGameTransaction
    {
        public float level = 1;
    }
}
