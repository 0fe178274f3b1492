/*
 * Ends the relationship with a character. It resets the date state to TriggerDate, marks the
 * milestone as Breakup, sets a breakup cooldown timestamp and increments the breakup counter. It
 * may then turn off the romance pip flag, reports the breakup to the model and calls StateChanged
 * last.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.RomanceSystem
{
    public class RomanceBreakupCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private IGameResourceModel gameResourceModel;

        private CharacterConfig character;
        
        public RomanceBreakupCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var data = romanceModel.GetCharacterData(character.id);

            data.dateState = RomanceDateState.TriggerDate;
            data.milestoneState = RomanceMilestoneState.Breakup;

            // With a timestamp of 5000 and a breakupCooldownTime of 600, breakupTimestamp becomes
            // 5600.
            var time = timeProvider.Timestamp + romanceModel.Config.breakupCooldownTime;
            data.breakupTimestamp = time;
            data.breakupCounter++;

            // The pip flag is cleared only when it is currently on and no character in
            // RomanceCharacters is in the TriggerDate state.
            if (romanceModel.IsRomancePipEnabled)
            {
                var dataWithTriggerDate = romanceModel.RomanceCharacters.Values.Find(x => x.dateState == RomanceDateState.TriggerDate);

                if (dataWithTriggerDate == null)
                {
                    romanceModel.IsRomancePipEnabled = false;
                }
            }
            
            // BreakUpWithCharacterDone runs before StateChanged, so its effects are in place when
            // the state change is announced.
            romanceModel.BreakUpWithCharacterDone(character.id);
            
            romanceModel.StateChanged();

            return new CommandResult(true, true);
        }
    }
}
