/*
 * Loads, saves and resets the game's GlobalModel through SavedGameStorage2 and the sub-storages
 * passed to it in Init. Loading takes the first usable copy of a saved game (main, then backup),
 * decodes and migrates it, and falls back to a fresh state. When storage reports a conflict, a
 * popup lets the player choose a game and refuses any whose versions are newer than this build.
 * Saving encrypts the model on the serial task queue and only then queues the write on the UI task
 * queue. Init must run first.
 */
using System;
using System.Text;
using Hollywood.Models;
using Hollywood.Views;
using Hollywood.Views.SaveGames;
using FenbeVex.Core.Migration;
using FenbeVex.Core.StorageSystem;
using FenbeVex.Core.Tasks;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Crypto;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Logging;
using FenbeVex.Patterns;
using FenbeVex.Pokerist;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.StorageSystem
{
    public class StorageManager : ISingleton, Injectable, IManager, IStorageManager
    {
        [Inject] private ISerialTaskQueue serialTaskQueue;
        [Inject] private IUITaskQueue uiQueue;
        [Inject] private ILogger logger;
        [Inject] private PopUpManager popUpManager;
        [Inject] private GameConfig gameConfig;
        [Inject] private ICryptoEncoder crypto;
        [Inject] private IMigrationManagerFactory migrationManagerFactory;
        [Inject] private IStateHelper stateHelper;
        [Inject] private IResourceManager resManager;
        [Inject] private ICrashReporter crashReporter;
        [Inject] private IContainer container;

        /// <summary>
        /// Data version shipped with this build, read in Init; it is stamped into new states and
        /// used to refuse conflict choices that have a higher dataVersion.
        /// </summary>
        private int localDataVersion;

        private SavedGameStorage2 storage;
        private IMigrationManager migrationManager;

        /// <summary>
        /// Each sub-storage is injected before its own Init, and all are initialized before
        /// storage.Init receives them.
        /// </summary>
        public void Init()
        {
            storage = new SavedGameStorage2();
            container.Inject(storage);
            migrationManager = migrationManagerFactory.Create();

            var subStorages = ReflectionUtility.InstantiateAll<ISavedGameStorage>();
            foreach (var subStorage in subStorages)
            {
                container.Inject(subStorage);
                subStorage.Init();
            }

            {
                var versionConfig = resManager.Load<VersionConfig>("Data/DataVersion");
                localDataVersion = versionConfig.dataVersion;
                storage.Init(subStorages);
            }
        }

        /// <summary>
        /// onDone always receives a null error; storage errors reach only OnErrorHandler, which
        /// logs them without calling onDone.
        /// </summary>
        public void Load(Action<string, GlobalModel> onDone)
        {
            storage.LoadState(
            (savedGame) =>
            {
                var savedGameData = GetSavedGameData(savedGame);
                // When neither the main nor the backup data is valid, or it cannot be migrated, a fresh state is created.
                onDone(null, (savedGameData != null ? MigrateAndParseState(savedGameData) : null) ?? CreateNewState());
            },
            OnErrorHandler,
            OnConflictHandler);
        }

        public void Save(GlobalModel model, Action<string> onDone)
        {
            // The Clone result taken at call time is what gets serialized; the JSON and encryption
            // work run later on the serial queue.
            var stateCopy = model.Clone();
            // encryptTask fills data and previewJson, and saveTask reads them; saveTask is queued
            // only from encryptTask's OnFinish, so the write sees the encrypted bytes, and
            // previewJson is always "{}".
            byte[] data = null;
            string previewJson = null;

            Task saveTask = new Task(() =>
            {
                // onDone is called with null only from the success callback; the conflict callback
                // given here does nothing.
                storage.SaveState(data, previewJson, () => { if (onDone != null) onDone(null); }, (solver) => { });
            });

            ITask encryptTask = new Task(() =>
            {
                var json = stateCopy.ToJson();
                previewJson = "{}";
                data = crypto.Encrypt(json);
            })
            .OnFinish((_) =>
            {
                uiQueue.Add(saveTask);
            });
            serialTaskQueue.Add(encryptTask);
        }

        public void Reset(Action<string> onDone)
        {
            storage.Reset(() => { if (onDone != null) onDone(null); });
        }

        /// <summary>
        /// Valid means non-empty, decodable to text and deserializable as a GlobalModel; the object
        /// is discarded, and a deserialization error is logged.
        /// </summary>
        private bool IsValidState(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }

            var state = DecodeState(data);
            if (string.IsNullOrEmpty(state))
            {
                return false;
            }

            try
            {
                JsonConvert.DeserializeObject<GlobalModel>(state);
            }
            catch (Exception ex)
            {
                logger.Log("DeserializeObject GlobalModel Error: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A main copy that fails decryption next to a valid backup yields the backup; two invalid
        /// copies yield null, which makes Load create a new state.
        /// </summary>
        private byte[] GetSavedGameData(SavedGameStorage.RemoteSavedGame savedGame)
        {
            if (IsValidState(savedGame.data))
            {
                return savedGame.data;
            }

            if (IsValidState(savedGame.backupData))
            {
                return savedGame.backupData;
            }

            return null;
        }

        /// <summary>
        /// Receives only data that passed IsValidState. VersionOfStateIsHigher returns null
        /// silently, and any other migration failure is logged as a warning; either way Load falls
        /// back to CreateNewState.
        /// </summary>
        private GlobalModel MigrateAndParseState(byte[] data)
        {
            var state = DecodeState(data);
            try
            {
                state = migrationManager.Migrate(state);
            }
            catch (VersionOfStateIsHigher)
            {
                return null;
            }
            catch (Exception ex)
            {
                logger.LogWarning(nameof(StorageManager), "Failed to parse the state: " + ex.Message);
                return null;
            }

            GlobalModel result = JsonConvert.DeserializeObject<GlobalModel>(state);
            return result;
        }

        private GlobalModel CreateNewState()
        {
            var r = new GlobalModel();
            // The new state carries the current migration version and the local data version, so
            // it reads as written by this build.
            r.stateVersion = migrationManager.CurrentVersion;
            r.dataVersion = localDataVersion;
            return r;
        }

        /// <summary>
        /// Bytes not starting with '{' are decrypted, and a decryption failure is sent to the crash
        /// reporter and yields null; bytes starting with '{' are read as UTF-8.
        /// </summary>
        private string DecodeState(byte[] data)
        {
            bool isEncrypted = stateHelper.IsEncrypted(data);
            if (isEncrypted)
            {
                try
                {
                    var decrypted = crypto.Decrypt(data);
                    return decrypted;
                }
                catch (Exception ex)
                {
                    crashReporter.ReportError("Exception upon state Decryption\n" + ex.Message, ex.StackTrace);
                    return null;
                }
            }
            else
            {
                return Encoding.UTF8.GetString(data);
            }
        }

        private void OnErrorHandler(string errorMessage)
        {
            logger.Log("Error during loading state: " + errorMessage);
        }

        private void OnConflictHandler(SavedGameStorage.ConflictSolver conflictSolver)
        {
            logger.Log("There are conflicts");

            var games = conflictSolver.games;

            var viewModel = new SavedGameViewModel(
                games,
                gameConfig,
                crypto,
                stateHelper,
                this.migrationManagerFactory
            );

            popUpManager.HideAll();
            var selectCorrectGamePopup = popUpManager.Show<SaveGameView>(null, true, true, false, true);
            selectCorrectGamePopup.Model = viewModel;
            selectCorrectGamePopup.onItemSelected += (itemIndex) =>
            {
                SavedGameStorage.RemoteSavedGame gameToSolveAs = games[itemIndex];

                // An entry with null data skips both version checks and is accepted.
                if (gameToSolveAs.data != null)
                {
                    var decryptedState = DecodeState(gameToSolveAs.data);
                    var stateVersion = stateHelper.GetStateVersion(decryptedState);
                    // With CurrentVersion 5, a chosen stateVersion of 6 shows the error and
                    // returns without SolveAs, leaving the chooser open for another pick.
                    if (stateVersion > migrationManager.CurrentVersion)
                    {
                        ShowStateVersionError();
                        return;
                    }

                    var dataVersion = stateHelper.GetDataVersion(decryptedState);
                    if (dataVersion > localDataVersion)
                    {
                        ShowStateVersionError();
                        return;
                    }
                }

                // The chooser closes before SolveAs hands the chosen game back to the conflict
                // solver.
                selectCorrectGamePopup.Hide();
                conflictSolver.SolveAs(gameToSolveAs);
            };
        }

        private void ShowStateVersionError()
        {
            // Only localized title and message keys are set, with no callbacks; the chooser is not
            // hidden, so it is still open beneath this popup.
            var confirmPopup = popUpManager.Show<ConfirmPopup>(null, true, false, false, true);
            confirmPopup.SetData
                (
                    "confirm.popup.stateversionerror.title",
                    "confirm.popup.stateversionerror.message",
                    null,
                    null
                );
        }
    }
}
