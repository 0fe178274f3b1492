/*
 * Records when a character was last called as housewife: Execute writes the time provider's
 * current timestamp into the grind quest model's lastTimeHousewifeCalled entry for the id of the
 * character given to the constructor. It always reports success.
 */
using FenbeVex.Configs;

using FenbeVex.Enums;

using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.CheckpointSystem;

using UserModel=FenbeVex.UserSystem.UserDataModel;

namespace FenbeVex.Controller.Commands.Quests
{
  public class SaveTimestampForHousewifeCommand : BaseQuestCommand
  {
	[FenbeVex.IoC.Inject]
	private IQuestsModel questsModel;

		[FenbeVex.IoC.Inject]
		private ITimeProvider timeProvider;

		private CharacterConfig character;

		public SaveTimestampForHousewifeCommand (CharacterConfig character)
		{
			this.character = character;
		}
		public override FenbeVex.IoC.Commands.CommandResult Execute ()
		{
			questsModel.grindQuestModel.lastTimeHousewifeCalled [character.id] = timeProvider.Timestamp;

			return new FenbeVex.IoC.Commands.CommandResult (true, true);
		}
	}
}
