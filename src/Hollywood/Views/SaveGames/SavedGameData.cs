/*
 * Turns remote saved games into plain summaries for the save-game list. The view model constructor
 * runs makeSavedGameData on each RemoteSavedGame. The bytes are decrypted when the state helper
 * reports them as encrypted, otherwise read as UTF-8. They are then migrated, deserialized into a
 * GlobalModel, and reduced to level, experience and cap data taken from its game resources. A save
 * that throws is reported to the crash reporter and skipped, so the remaining saves are still
 * listed.
 */
using System;
using System.Text;
using FenbeVex.Logging;
using FenbeVex.Core.StorageSystem;
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Crypto;
using FenbeVex.Core.Migration;
using Hollywood.Models;
using FenbeVex.IoC;
using static Hollywood.Models.SavedGameStorage;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Hollywood.Views.SaveGames
{
    public class SavedGameData
    {
        public string deviceName;
        public DateTime time;
        public int experienceLevel;
        public int experience;
        public int maxExperience;
        public bool isCapReached;
        public bool compatibleWithCurrentVersionOfTheGame;
    }

   /**
* Data model for saved game UI
*/
    public class SavedGameViewModel : Injectable
    {
        public IList<SavedGameData> savedGames { get; private set; }

        GameConfig gameConfig;
        ICryptoEncoder cryptoEncoder;
        IStateHelper stateHelper;
        IMigrationManagerFactory migrationManagerFactory;

        /// <summary>
        /// The dependencies are stored before the loop because makeSavedGameData uses them.
        /// </summary>
        public SavedGameViewModel(IList<RemoteSavedGame> games, GameConfig gameConfig, ICryptoEncoder cryptoEncoder, IStateHelper stateHelper, IMigrationManagerFactory migrationManagerFactory)
        {
            this.gameConfig = gameConfig;
            this.cryptoEncoder = cryptoEncoder;
            this.stateHelper = stateHelper;
            this.migrationManagerFactory = migrationManagerFactory;

            var savedGameSet = new HashSet<SavedGameData>();
            foreach (var savedGame in games)
            {
                try
                {
                    // Tries to parse a saved game.
                    var savedGameData = this.makeSavedGameData(savedGame);
                    // SavedGameData does not override equality, so Contains only matches the same
                    // reference. In practice it drops repeated null results, leaving at most one
                    // null entry, which SaveGameWidget shows as a new game.
                    if (savedGameSet.Contains(savedGameData))
                        continue;
                    
                    // If the game has been successfully parsed then adds it.
                    savedGameSet.Add(savedGameData);
                }
                catch (Exception e)
                {
                    // The crash reporter is resolved only when a save fails; the report names the
                    // save and the exception message.
                    var crashReporter = this.Resolve<ICrashReporter>();
                    crashReporter.ReportError(string.Format("There was an exception during parsing saved game {0}. {1}", savedGame.name, e.Message), e.StackTrace);
                }
            }
            this.savedGames = new List<SavedGameData>(savedGameSet);
        }

        private SavedGameData makeSavedGameData(RemoteSavedGame savedGame)
        {
            // Decrypts a saved game
            if (savedGame.data == null)
            {
                // A save without data yields a null summary, which the constructor still keeps as
                // an entry.
                return null;
            }

            // This stays true unless migration throws VersionOfStateIsHigher.
            var compatibleWithCurrentVersionOfTheGame = true;

            var decryptedContent = stateHelper.IsEncrypted(savedGame.data) ? cryptoEncoder.Decrypt(savedGame.data) : Encoding.UTF8.GetString(savedGame.data);

            // Tries to migrate a saved game.
            var migrationManager = migrationManagerFactory.Create();
            try
            {
                decryptedContent = migrationManager.Migrate(decryptedContent);
            }
            catch (VersionOfStateIsHigher)
            {
                // A save whose state is newer than this game is still deserialized without
                // migration, but it is flagged as incompatible.
                compatibleWithCurrentVersionOfTheGame = false;
            }

            // Converts the decrypted stroage to `GlobalModel`.
            var globalModel = JsonConvert.DeserializeObject<GlobalModel>(decryptedContent);

            var currentLevel = 0;
            var currentExperience = 0;
            var maxExperience = 0;
            var isCapReached = false;
            // For example, content that deserializes to null, such as the JSON literal null, is
            // reported and produces a null summary.
            if (globalModel == null)
            {
                var crashReporter = this.Resolve<ICrashReporter>();
                crashReporter.ReportError(string.Format("State was empty for some reason. Content {0}", savedGame.data), string.Empty);

                return null;
            }
            var gameResourceModel = globalModel.gameResources;
            // Without game resources, the summary keeps level, experience and max experience at 0
            // and the cap not reached.
            if (gameResourceModel != null)
            {
                currentLevel = gameResourceModel.GetCurrentValue((int)FenbeVex.Enums.GameResourceEnum.ExperienceLevel);
                currentExperience = gameResourceModel.GetCurrentValue((int)FenbeVex.Enums.GameResourceEnum.Experience);
                maxExperience = GameConfigHelper.GetExperienceForLevel(gameConfig, currentLevel);
                // The cap counts as reached only when the level equals the configured cap exactly.
                isCapReached = currentLevel == gameConfig.experienceLevelCap;
            }

            return new SavedGameData
            {
                deviceName = savedGame.deviceName,
                time = savedGame.time,
                experienceLevel = currentLevel,
                experience = currentExperience,
                maxExperience = maxExperience,
                isCapReached = isCapReached,
                compatibleWithCurrentVersionOfTheGame = compatibleWithCurrentVersionOfTheGame,
            };
        }
    }
}
