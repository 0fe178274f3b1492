using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.StateMachines;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Configs;
using Hollywood.Views.DressUpViews;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.IntroSystem;
using NodeCanvas.StateMachines;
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

        // The whole start, as the player runs it, until an object of type T is shown; the game's container with it.
        static T StartUntilShown<T>(out IContainer container) where T : Object
        {
            T shown = null;
            EngineHost.Start(0);
            Assert.True(EngineHost.RunUntil(() => (shown = Object.FindObjectOfType<T>()) != null));
            container = InjectableExtensions.GetContainer();
            return shown;
        }

        // The player leaves: the game saves on pause; then the engine starts afresh on the same device.
        static void LeaveAndRestart()
        {
            EngineHost.Pause(true);
            EngineHost.Pause(false);
            EngineHost.RunSeconds(2);
            EngineHost.Quit();
            EngineHost.Reset();
            Player.Scenes.Register();
        }

        [Fact]
        public void FirstStartPlaysTheIntroOnceAndHandsOnToTheLandingPage()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.NotNull(Object.FindObjectOfType<IntroSystemView>());
            Assert.True(game.Resolve<GlobalViewModel>().IsIntroPlaying);
            // The HUD waits behind the landing page.
            Assert.Null(Object.FindObjectOfType<HudView>());

            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            Assert.True(game.Resolve<ICheckpointModel>().IsReached("IntroSequence", 1));
            Assert.False(game.Resolve<GlobalViewModel>().IsIntroPlaying);
            Assert.NotNull(Object.FindObjectOfType<HudView>());

            LeaveAndRestart();
            StartUntilShown<HudView>(out game);
            EngineHost.RunSeconds(1);
            Assert.Null(Object.FindObjectOfType<IntroSystemView>());
            Assert.Null(Object.FindObjectOfType<LandingViewDressUp>());
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheExperienceBarShowsThePointsTowardTheNextStepAndTheLevel()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            var bar = Object.FindObjectOfType<ExperienceBarView>();
            var xp = game.Resolve<Config>().GameResources.GetGameResource(GameResourceEnum.Experience);
            game.Resolve<IResourceUtils>().ApplyTransaction(new GameResourceTransaction(xp, 60), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal("Level: 0", bar.experienceLevelText.text);
            Assert.Equal("60 / 100", bar.experiencePointsText.text);
        }

        [Fact]
        public void RomanceSystemStartsWithItsConfigsAndAStateMachineForEachCharacterInADate()
        {
            StartUntilShown<HudView>(out IContainer game);
            IRomanceModel romance = game.Resolve<IRomanceModel>();
            Assert.Equal(3600, romance.Config.dateCooldownTime);
            Assert.NotNull(romance.GetDateConfig("Dinner"));
            // The romance state machine meets Nick at the first start and makes his state machine.
            CharacterConfig nick = game.Resolve<Config>().Characters.GetCharacterConfig("CharacterData_Nick");
            Assert.NotNull(GameObject.Find("RomanceController").transform.Find(nick.id));
            LeaveAndRestart();
            StartUntilShown<HudView>(out game);
            EngineHost.RunSeconds(1);

            Transform nickFsm = GameObject.Find("RomanceController").transform.Find(nick.id);
            Assert.Equal("Idle", nickFsm.GetComponent<FSMController>().currentRootStateName);
            Assert.Equal(RomanceDateState.TriggerDate, game.Resolve<IRomanceModel>().GetCharacterData(nick.id).dateState);
        }

        [Fact]
        public void ADeclinedDateCallStartsNoDateAndADateLeftMidwayGoesOnWithItsPinsAfterARestart()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            IRomanceModel romance = game.Resolve<IRomanceModel>();
            CharacterConfig nick = game.Resolve<Config>().Characters.GetCharacterConfig("CharacterData_Nick");
            // Nick calls once the call time has come.
            romance.CallTimestamp = romance.CooldownTimestamp = 0;
            EngineHost.RunSeconds(2);
            Assert.True(EngineHost.Click("DateStartPopup(Clone)/closeButton"));
            EngineHost.RunSeconds(2);
            Assert.Equal(RomanceDateState.TriggerDate, romance.GetCharacterData(nick.id).dateState);
            Assert.Null(Object.FindObjectOfType<SimpleFinitePinView>());
            Assert.True(romance.CallTimestamp > game.Resolve<ITimeProvider>().Timestamp);

            romance.CallTimestamp = 0;
            EngineHost.RunSeconds(2);
            Assert.True(EngineHost.Click("DateStartPopup(Clone)/okButton"));
            EngineHost.RunSeconds(2);
            for (int i = 0; i < 4; i++)
            {
                Assert.True(EngineHost.Click("DatePinView(Clone)/pinButton"));
                EngineHost.RunSeconds(1);
            }
            EngineHost.RunSeconds(2);
            Assert.Equal(RomanceDateState.Date, romance.GetCharacterData(nick.id).dateState);

            // The date's state machine waits for the location scene before it shows the pins again.
            LeaveAndRestart();
            StartUntilShown<HudView>(out game);
            EngineHost.RunSeconds(3);
            Assert.Equal(4, Object.FindObjectsOfType<SimpleFinitePinView>().Length);
            Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
        }

        [Fact]
        public void TheThirdAppointmentSlotBoughtFromItsPopupOverTheCalendarTakesTheAppointment()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            Assert.True(EngineHost.Click("HudView(Clone)/relationshipButton"));
            for (int i = 0; i < 3; i++)
            {
                EngineHost.RunSeconds(1);
                Assert.True(EngineHost.Click("RomanticAppointmentWidget(Clone)/startButton"));
            }
            EngineHost.RunSeconds(1);
            // The unlock popup opens over the calendar, which stays open behind it.
            Assert.True(EngineHost.Click("RomanticAppointmentSpeedupUnlockPopup(Clone)/purchaseButton"));
            EngineHost.RunSeconds(1);

            Assert.NotNull(Object.FindObjectOfType<Hollywood.Views.Relationship.RomanticCalenderView>());
            Assert.Equal(3, game.Resolve<FenbeVex.RelationshipSystem.RomanticAppointmentsViewModel>().GetActiveAppointments().Count);
            Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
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
