using System;
using Hollywood.Models;

namespace FenbeVex.StorageSystem
{
    /// <summary>
    /// A save store kept off the device; each call reports an error string (null on success).
    /// </summary>
    public interface IRemoteStorageManager
    {
        void Init();
        void Save(GlobalModel state, Action<string> onDone);
        void Load(Action<string, GlobalModel> onDone);
        void Reset(Action<string> onDone);
    }
}
