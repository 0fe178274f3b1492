using FenbeVex.QuestEngine.Configs;

namespace FenbeVex.IoC.Commands
{
    /// <summary>
    /// A command can't run because of the state of a quest.
    /// </summary>
    public class QuestError : CommandError
    {
        public readonly QuestConfig quest;
        public readonly QuestStateEnum state;

        public QuestError(QuestConfig quest, QuestStateEnum state, string message) : base(message)
        {
            this.quest = quest;
            this.state = state;
        }
    }
}
