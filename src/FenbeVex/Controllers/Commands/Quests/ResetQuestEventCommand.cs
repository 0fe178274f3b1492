/*
 * Resets an Active quest back to Accepted through the quest utilities, drops the attached
 * character id for Repeatable quests, reports the reset with the quest's tap count to tracking and
 * dispatches the quest event. ExecutionErrors adds a wrong-state error on top of the base checks
 * whenever the quest is not Active, so a caller can refuse the reset before running it.
 */
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.Controllers.Commands.Quests
{
    public class ResetQuestEventCommand : BaseQuestCommand
    {
        protected QuestModel quest;

        [FenbeVex.IoC.Inject]
        protected IQuestUtilities questUtils;

        [FenbeVex.IoC.Inject]
        private ITrackingUtilities trakUtils;

        public ResetQuestEventCommand(QuestModel quest)
        {
            this.quest      = quest;
        }

        public override CommandResult Execute()
        {
            questUtils.ResetToAccepted(quest);

            if (quest.config.type == QuestTypeEnum.Repeatable)
            {
                // Only Repeatable quests lose their attached character id; other types keep it
                // across the reset.
                quest.vo.characterAttachedId = null;
            }
            trakUtils.QuestReset(quest.config.name, questUtils.CurrentStoryQuestName, quest.vo.taps);
            DispatchEvent(quest);
            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                var errors = base.ExecutionErrors.ToList();

                if (quest.State != QuestStateEnum.Active)
                {
                    errors.Add(new QuestError(quest.config, quest.State, "Quest is in wrong state and can not be resetted"));
                }

                return errors.ToArray();
            }
        }
    } // END CLASS
} // END NAMESPACE
