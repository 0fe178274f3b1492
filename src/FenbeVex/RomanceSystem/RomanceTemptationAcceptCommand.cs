/*
 * Accepts a temptation. The character's date starts partly filled with points and the pending
 * temptation is cleared. The character then moves into PreDate for the given date with a running
 * pre-date timer. A random call time is set, and StateChanged is raised at the end.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTemptationAcceptCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;

        private string characterId;
        private RomanceDateConfig date;

        public RomanceTemptationAcceptCommand(string characterId, RomanceDateConfig date)
        {
            this.characterId = characterId;
            this.date = date;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(characterId);
            // The starting points are the configured progress fraction times the maximum,
            // truncated to an int. For example, 0.25 of 120 gives 30.
            characterData.dateData.points = (int)(romanceModel.Config.temptationInitDateProgress * romanceModel.Config.maxDatePoints);
            romanceModel.TemptationCharacterId = null;
            characterData.dateId = date.id;
            characterData.dateState = RomanceDateState.PreDate;
            // Unlike RomancePreDateCommand, this keeps the existing predateData and sets its timer
            // whatever the tutorial state is.
            characterData.predateData.preDateTimestamp = romanceModel.Config.preDateTime + timeProvider.Timestamp;

            RandomCallTimeAction callTimeAction = new RandomCallTimeAction();
            callTimeAction.Inject();
            callTimeAction.Set();

            romanceModel.StateChanged();
            
            return new CommandResult(true, true);
        }
    }
}
