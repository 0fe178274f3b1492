/*
 * Sets the partner-at-home cooldown through a command. The value is 0 when ResetCooldown is
 * ticked; otherwise it is the current timestamp plus the engaged character's configured cooldown.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class SetPartnerAtHomeCooldownAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> saveEngagedCharacterAs;
        public bool ResetCooldown = false;

        [Inject]
        private ICommandExecutor commandExecutor;
        [Inject]
        private ITimeProvider timeProvider;
        
        protected override void OnExecute()
        {
            int partnerAtHomeCooldownTime;

            if (ResetCooldown)
            {
                partnerAtHomeCooldownTime = 0;
            }
            else
            {
                var romanceCharacter = model.Config.romanceCharacters.Find(x => x.character == saveEngagedCharacterAs.value);
                // The config entry is matched to the blackboard character by ==. For example,
                // cooldown 3600 and timestamp 1000 give 4600, an absolute time rather than a
                // duration.
                partnerAtHomeCooldownTime = romanceCharacter.partnerAtHomeCooldownTime + timeProvider.Timestamp;
            }

            var cmd = new RomanceSetPartnerAtHomeCooldownCommand(partnerAtHomeCooldownTime);
            cmd.Inject();
            commandExecutor.Execute(cmd);

            EndAction(true);
        }
    }
}
