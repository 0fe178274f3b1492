/*
 * Reads and writes the game state as device files through a FileStorageManager that each method
 * resolves on every call. LoadState wraps the main file in a RemoteSavedGame and passes it to
 * onDone. SaveState writes the same bytes to the backup file and then to the main file. ResetState
 * deletes only the main file. Init must run before LoadState because LoadState logs through the
 * logger that Init resolves. ConflictSolver holds a list of candidate games and hands the chosen
 * one to a callback.
 */
namespace Hollywood.Models
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using FenbeVex.FileStorageEngine.Scripts;
	using FenbeVex.IoC;
	using FenbeVex.IoC.MCVS;
	using FenbeVex.Utilities;
	using UnityEngine;

	using Random = System.Random;

	public class SavedGameStorage :
		Injectable,
		IUtility
	{
		public class RemoteSavedGame
		{
			public string name;
			public string deviceName;
			public DateTime time;
			public string preview;
			public Byte[] data;
			public byte[] backupData;
			public string type;

			/// <summary>
			/// Gives true when both arrays are the same reference (both null included) or have
			/// equal contents; one null and one non-null gives false.
			/// </summary>
			public bool DataEquals(RemoteSavedGame other)
			{
				return (data == other.data) || (data != null && other.data != null && data.SequenceEqual(other.data));
			}
		}

		private const string LocalDevice = "Save Game from this device";
		private const int CloudSavePeriod = 10;

		private ILogger logger;

		private int backupCounter = 0;

		public SavedGameStorage()
		{}

		public void Init()
		{
			logger = this.Resolve<ILogger>();
		}

		public void LoadState(Action<RemoteSavedGame> onDone, Action<String> onError, Action<ConflictSolver> conflictSolvingCallback)
		{
			logger.Log("[SavedGameStorage] Loading state...");
			RemoteSavedGame localGame = LoadLocalSavedGame();
			logger.Log("[SavedGameStorage] Loading state from disk.");
			onDone.Dispatch(localGame);
		}

		public void SaveState(byte[] data, string preview, Action onDone, Action<ConflictSolver> conflictSolvingCallback)
		{
			var manager = this.Resolve<FileStorageManager>();
			// The backup is written first, so it already holds the new bytes if the main write
			// then fails.
			manager.SaveFile(GlobalModel.modelBackupFileName, data);
			manager.SaveFile(GlobalModel.modelFileName, data);
			onDone.Dispatch();
		}

		public void ResetState()
		{
			var manager = this.Resolve<FileStorageManager>();
			// The backup file is left in place.
			manager.DeleteFile(GlobalModel.modelFileName);
		}

		private RemoteSavedGame LoadLocalSavedGame()
		{
			var manager = this.Resolve<FileStorageManager>();
			var data = manager.LoadFile(GlobalModel.modelFileName);
			var backupData = manager.LoadFile(GlobalModel.modelBackupFileName);
			// With no main file the record has no data, time or backup, so the caller receives an
			// empty save.
			if (data == null) {
				return new RemoteSavedGame() {
					name = GlobalModel.modelFileName,
					deviceName = LocalDevice
				};
			}
			return new RemoteSavedGame() {
				name = GlobalModel.modelFileName,
				time = manager.GetLastWriteTime(GlobalModel.modelFileName) ?? new DateTime(),
				deviceName = LocalDevice,
				data = data,
				preview = string.Empty,
				backupData = backupData
			};
		}

		/// <summary>
		/// SolveAs forwards whatever game it is given to the constructor's callback; it does not
		/// check that the game is in games.
		/// </summary>
		public class ConflictSolver
		{
			public IList<RemoteSavedGame> games { get; private set; }
			private readonly Action<RemoteSavedGame> _onDone;

			public ConflictSolver(IList<RemoteSavedGame> conflictingGames, Action<RemoteSavedGame> onDone)
			{
				games = conflictingGames;
				_onDone = onDone;
			}

			public void SolveAs(RemoteSavedGame game)
			{
				_onDone(game);
			}
		}
	}
}
