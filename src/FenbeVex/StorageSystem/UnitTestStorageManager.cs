/*
 * Touches no storage. Save and Reset report completion with a null error and ignore their
 * arguments. Load always reports the error string "1" with a null GlobalModel.
 */
using System;
using Hollywood.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.Utilities;

namespace FenbeVex.StorageSystem
{

    public class UnitTestStorageManager : ISingleton, Injectable, IManager, IRemoteStorageManager, IStorageManager
    {
        public void Init() { }

        public void Save(GlobalModel state, Action<string> onDone)
        {
            Extension.Dispatch(onDone, null);
        }

        public void Load(Action<string, GlobalModel> onDone)
        {
            Extension.Dispatch(onDone, "1", null);
        }

        public void Reset(Action<string> onDone)
        {
            Extension.Dispatch(onDone, null);
        }
    }
}
