/*
 * Declares save, load and reset of the global model, each answering through a callback.
 */
using Hollywood.Models;
using System;

namespace FenbeVex.StorageSystem
{
    public interface IStorageManager
    {
        void Init();
        void Save(GlobalModel model, Action<string> onDone);
        void Load(Action<string, GlobalModel> onDone);
        void Reset(Action<string> onDone);
    }
}
