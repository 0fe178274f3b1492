/*
 * Random roll against the configured show-up chance, drawn fresh on every check. Random.value lies
 * between 0 and 1, so a chance of 0.25 passes about a quarter of checks and a chance of 1 always
 * passes.
 */
using ParadoxNotion.Design;
using UnityEngine;
using Random = UnityEngine.Random;
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCharacterHasAChanceToShowUpCondition : RomanceCondition
    {
        protected override string info
        {
            get
            {
                return $"Romance Character Has A Chance To Show Up";
            }
        }

        protected override bool OnCheck()
        {
            return Random.value <= this.model.Config.characterShowUpChance;
        }
    }
}
