/*
 * Declares a task that signals completion by calling the onComplete action passed to Run.
 */
using FenbeVex.IoC;
using System;

namespace FenbeVex.Patterns
{
    public interface ISimpleTask
    {
        void Run(Action onComplete);
    }
}
