/*
 * Declares an executable task with a Finished flag and an InternalException property. OnFinish
 * returns ITask, so calls can be chained.
 */
using System;

namespace FenbeVex.Patterns
{
    public interface ITask
    {
        bool Finished { get; }
        Exception InternalException { get; }
        void Execute();
        ITask OnFinish(Action<ITask> onFinish);
    }
}
