/*
 * Moves a character into the pre-date phase for the given date config. It resets the pre-date
 * data, records the date id and sets the PreDate state. The pre-date timer is set only once the
 * tutorial is complete. The pip is then disabled and a random call time is set through
 * RandomCallTimeAction, with StateChanged raised last.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomancePreDateCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;

        private CharacterConfig character;
        private RomanceDateConfig date;

        public RomancePreDateCommand(CharacterConfig character, RomanceDateConfig date)
        {
            this.character = character;
            this.date = date;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(character.id);
            characterData.predateData = new PredateData();
            characterData.dateState = RomanceDateState.PreDate;
            characterData.dateId = date.id;
            // During the tutorial, the new PredateData keeps its default timestamp. After the
            // tutorial, the timestamp is now plus preDateTime; for example, 1000 plus 300 gives
            // 1300.
            if (romanceModel.TutorialModel.isComplete)
            {
                characterData.predateData.preDateTimestamp = romanceModel.Config.preDateTime + timeProvider.Timestamp;
            }
            romanceModel.IsRomancePipEnabled = false;

            RandomCallTimeAction callTimeAction = new RandomCallTimeAction();
            // Inject runs on the new action before Set is called.
            callTimeAction.Inject();
            callTimeAction.Set();

            romanceModel.StateChanged();
            return new CommandResult(true, true);
        }
    }
}
