/*
 * Binds both conversation-start interfaces to their task classes in the container. As a result,
 * the injected IStartConversationTask field in StartConversationTasks receives a
 * StartConversationTask.
 */
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;

namespace FenbeVex.Game.Characters
{
    public class DialogSystemServiceRegistration : IServiceRegistration
    {
        public void RegisterServices(IContainer container)
        {
            container.Register<IStartConversationTask, StartConversationTask>();
            container.Register<IStartConversationTasks, StartConversationTasks>();
        }
    }
}
