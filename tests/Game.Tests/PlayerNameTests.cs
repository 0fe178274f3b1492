/*
 * Writes a save in which the player already has a name, starts the game from scene 0, and checks
 * that the start reaches the HUD and that the loaded GlobalModel keeps the saved name.
 */
using System.IO;
using FenbeVex.IoC;
using Hollywood.Models;
using Hollywood.Views.HeaderViews;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerNameTests : EngineTest
    {
        // A started game whose player chose a name, as a plain JSON save.
        const string Save = "{\"stateVersion\": 6, \"dataVersion\": 1, \"user\": {\"lastTimeStartedAt\": 1797172943, \"PlayerName\": \"Bree\"}, " +
            "\"questsModel\": {\"storyQuestModel\": {\"questVos\": [{\"id\": 1, \"state\": {\"type\": 1, \"timeStamp\": 1797172943}}], " +
            "\"currentSeasonId\": 1, \"currentEpisodeId\": 1, \"currentStoryQuestId\": 1}}, " +
            "\"locationsModel\": {\"questCurrentLocationId\": \"WisteriaLaneCDS\", \"openedLocations\": [\"WisteriaLaneCDS\"]}, " +
            "\"checkpointModel\": {\"checkpoints\": {\"IntroSequence\": {\"key\": \"IntroSequence\", \"value\": 1}}}}";

        [Fact]
        public void AStartWithASavedPlayerNameChecksItAgainstTheSceneFontAndGoesOnToTheHud()
        {
            // The folder is created first because File.WriteAllText does not create missing
            // directories; the save must be in place before Start runs.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, GlobalModel.modelFileName), Save);

            EngineHost.Start(0);
            Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<HudView>() != null));
            // Read from the container after the start, so this is the model the game built from
            // the save.
            Assert.Equal("Bree", InjectableExtensions.GetContainer().Resolve<GlobalModel>().user.PlayerName);
        }
    }
}
