/*
 * Declares an injectable lifecycle state that is started, updated and uninitialised. It reports
 * IsDone, raises OnDone, and names the state that follows it.
 */
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.IoC;
using System;

namespace FenbeVex.QuestEngine
{
    public interface IGameLifecycleState : Injectable
    {
        void OnStart();
        void Uninit();
        event Action OnDone;
        void Update();
        bool IsDone { get; }
        IGameLifecycleState NextState { get; }
    }
}
