/*
 * A simple task that can also be disposed, adding no members.
 */
using System;
using FenbeVex.Patterns;

namespace FenbeVex.Game.CareerSystem
{
    public interface IWaitForGameInitializedTask : ISimpleTask, IDisposable
    {
    }
}
