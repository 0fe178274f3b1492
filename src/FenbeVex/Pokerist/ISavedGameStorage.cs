namespace FenbeVex.Pokerist
{
    using System;
    using System.Collections.Generic;
    using Hollywood.Models;

    /// <summary>
    /// One place a saved game is kept (the device file, a cloud copy); SavedGameStorage2 merges them.
    /// </summary>
    public interface ISavedGameStorage : IDisposable
    {
        string StorageType { get; }
        bool IsActive { get; }
        void Init();
        void FetchRecords(Action<IList<SavedGameStorage.RemoteSavedGame>> onDone, Action<string> onError);
        void SaveGame(string preview, byte[] data, bool force, Action onDone, Action<string> onError);
        void DeleteGame(Action onDone, Action<string> onError);
    }
}
