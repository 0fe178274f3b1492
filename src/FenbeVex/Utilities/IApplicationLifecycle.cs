/*
 * Lifecycle events: OnPause passes a bool flag, and OnQuit takes no arguments.
 */
using System;

namespace FenbeVex.Utilities
{
    public interface IApplicationLifecycle
    {
        event Action<bool> OnPause;
        event Action OnQuit;
    }
}
