/*
 * Gives quest commands a shared, overridable final step that lets the quest model dispatch its own
 * event.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;

namespace FenbeVex.Controllers.Commands.Quests
{
    using QuestEngine.Utilities;

    public abstract class BaseQuestCommand : Command
    {

        protected virtual void DispatchEvent(QuestModel quest)
        {
            quest.DispatchEvent();
        }
    }
}
