/*
 * Injectable simple task that is given a Conversation and reports whether a resource is used in
 * it.
 */
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.DialogEngine
{
    public interface IStartConversationTask : ISimpleTask, Injectable
    {
        Conversation Conversation { set; }
        bool IsResourceUsedInConversation { get; }
    }
}
