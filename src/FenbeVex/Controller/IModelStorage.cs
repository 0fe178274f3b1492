/*
 * Declares storage for a model T, with callback-based Load, Save and Reset.
 */
using System;

namespace FenbeVex.Controller
{
    public interface IModelStorage<T>
    {
        void Load(Action<T> OnDone);
        void Save(T model);
        void Reset();
    }
}
