/*
 * True once the current timestamp has reached the model's partner-at-home cooldown timestamp.
 */
using ParadoxNotion.Design;
using Random = UnityEngine.Random;
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IsInPartnerAtHomeCooldownOverCondition : RomanceCondition
    {
        [Inject]
        private ITimeProvider timeProvider;

        protected override bool OnCheck()
        {
            int cooldown = this.model.PartnerAtHomeCooldownTimestamp;
            int now = this.timeProvider.Timestamp;
            // Unlike the time-left checks, equality counts as over. For example, now 500 with a
            // cooldown of 500 passes.
            return now >= cooldown;
        }
    }
}
