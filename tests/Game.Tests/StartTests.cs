using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests : EngineTest
    {
        static bool MainLoaded() { return SceneManager.GetSceneByBuildIndex(1).isLoaded; }

        [Fact]
        public void StartSceneLoadsTheMainSceneAdditively()
        {
            EngineHost.Start(0);
            Assert.Equal("Start", SceneManager.GetActiveScene().name);

            Assert.True(EngineHost.RunUntil(MainLoaded, 10));
            Assert.True(SceneManager.GetSceneByBuildIndex(0).isLoaded);
            // Off Android no permission is asked: the gate destroys itself after starting the game.
            Assert.Null(Object.FindObjectOfType<AndroidGameStart>());
        }

        [Fact]
        public void AndroidPermissionGrantedOnRequestReloadsTheStartSceneThenStartsTheGame()
        {
            StandInSettings.Platform = RuntimePlatform.Android;
            StandInSettings.Permissions = "grant-on-request";
            EngineHost.Start(0);
            var firstGate = Object.FindObjectOfType<AndroidGameStart>();
            Assert.NotNull(firstGate);
            Assert.False(MainLoaded());

            // The granted callback queued the reload; Update drains it and scene 0 loads afresh, now allowed.
            Assert.True(EngineHost.RunUntil(MainLoaded, 10));
            Assert.True(firstGate == null);
        }

        [Fact]
        public void AndroidPermissionRefusedStillStartsTheGame()
        {
            StandInSettings.Platform = RuntimePlatform.Android;
            StandInSettings.Permissions = "denied";
            EngineHost.Start(0);
            var gate = Object.FindObjectOfType<AndroidGameStart>();

            Assert.True(EngineHost.RunUntil(MainLoaded, 10));
            // No reload: the same gate drained its queue and the start scene stayed.
            Assert.True(gate != null);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
