/*
 * Provider that keeps the saved game as files on this device through the injected
 * FileStorageManager. Fetch and save run as tasks on the injected serial task queue and reply
 * through onDone or onError. Delete runs at once on the calling thread. The provider always
 * reports itself active, and its storage type is the local-device label.
 */
namespace Hollywood.Models.Storages
{
	using System;
	using System.Collections.Generic;
	using FenbeVex.Core.Tasks;
	using FenbeVex.FileStorageEngine.Scripts;
	using FenbeVex.IoC;
	using FenbeVex.Pokerist;
	using FenbeVex.Utilities;

	public class SavedGameLocalStorage :
		IDisposable,
		ISavedGameStorage
	{
		private const string LocalDevice = "Save Game from this device";

		[Inject]
		private FileStorageManager fileStorageManager;

		[Inject]
		private ISerialTaskQueue serialTaskQueue;

		private int backupCounter = 0;

		public SavedGameLocalStorage()
		{}
		
		public string StorageType
		{
			get { return LocalDevice; }
		}

		public bool IsActive
		{
			get { return true; }
		}
		
		public void Init()
		{
			
		}
		
		public void Dispose()
		{
			
		}
		
		public void DeleteGame(Action onDone, Action<String> onError)
		{
			try
			{
				// Only the main file is deleted. An exception is reported to onError as text, and
				// onDone is then skipped.
				fileStorageManager.DeleteFile(GlobalModel.modelFileName);
			}
			catch (Exception ex)
			{
				onError.Dispatch(ex.ToString());
				return;
			}
			onDone.Dispatch();
		}
		
		public void FetchRecords(Action<IList<SavedGameStorage.RemoteSavedGame>> onDone, Action<String> onError)
		{
			var task = new Task(() =>
            {
				var data = fileStorageManager.LoadFile(GlobalModel.modelFileName);
				var backupData = fileStorageManager.LoadFile(GlobalModel.modelBackupFileName);
				// With no main file, a record without data is still returned, so this provider
				// counts as holding an empty save.
				if (data == null)
				{
					onDone.Dispatch(new List<SavedGameStorage.RemoteSavedGame>()
					{
						new SavedGameStorage.RemoteSavedGame()
						{
							type = StorageType,
							name = GlobalModel.modelFileName,
							deviceName = LocalDevice
						}
					});
				}
				else
				{
					onDone.Dispatch(new List<SavedGameStorage.RemoteSavedGame>()
					{
						new SavedGameStorage.RemoteSavedGame()
						{
							type = StorageType,
							name = GlobalModel.modelFileName,
							time = fileStorageManager.GetLastWriteTime(GlobalModel.modelFileName) ?? new DateTime(),
							deviceName = LocalDevice,
							data = data,
							preview = string.Empty,
							backupData = backupData
						}
					});
				}
			});
			
			serialTaskQueue.Add(task);
		}
		
		public void SaveGame(string preview, byte[] data, bool force, Action onDone, Action<String> onError)
		{
			var task = new Task(() =>
            {
				// Backup first, then main, both with the same bytes.
				fileStorageManager.SaveFile(GlobalModel.modelBackupFileName, data);
				fileStorageManager.SaveFile(GlobalModel.modelFileName, data);
				onDone.Dispatch();
			});
			// An exception thrown inside the task is reported to onError as its message; if
			// SaveFile threw, onDone was never reached.
			task.OnFinish(myTask =>
			{
				var exception = myTask.InternalException;
				if (exception != null)
				{
					onError.Dispatch(exception.Message);
				}
			});
			serialTaskQueue.Add(task);
		}
	}
}
