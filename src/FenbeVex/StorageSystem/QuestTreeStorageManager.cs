/*
 * On load, hands back the GlobalModel already registered in the container instead of reading any
 * file. On save, writes the model's JSON to a numbered text file through FileStorageManager.
 */
using System;
using Hollywood.Models;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;

namespace FenbeVex.StorageSystem
{
    public class QuestTreeStorageManager : ISingleton, Injectable, IManager, IStorageManager
    {
        public int SaveGameCounter;
        public string saveGamePath;
        
        public void Init()
        {

        }

        public void Load(Action<string, GlobalModel> onDone)
        {
            var globalModel = this.Resolve<GlobalModel>();
            Extension.Dispatch(onDone, null, globalModel);
        }
        
        public void Save(GlobalModel model, Action<string> onDone)
        {
            var jsonText = model.ToJson();
            FileStorageManager fileStorageManager = this.Resolve<FileStorageManager>();

            string error = null;
            // Counter 7 gives "QuestTreeValidation_0007", and counters above 9999 print in full;
            // Save never changes SaveGameCounter, so an unchanged counter overwrites the same
            // file.
            string fileName = string.Format("{0}_{1,4:0000}", "QuestTreeValidation", SaveGameCounter);
            
            // A null saveGamePath makes SaveText fall back to its default path.
            fileStorageManager.SaveText(fileName, jsonText, saveGamePath);
            Extension.Dispatch(onDone, error);
        }
        public void Reset(Action<string> onDone)
        {
        }
    }
}
