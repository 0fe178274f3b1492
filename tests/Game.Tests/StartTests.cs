/*
 * Runs the whole game from the start scene through EngineHost, clicking UI objects by their
 * hierarchy paths and checking scenes, views and container services. StartUntilShown starts scene
 * 0, waits for a view type and returns the game's container. LeaveAndRestart pauses, quits and
 * resets the engine, so the next StartUntilShown loads the saved progress. Most tests first click
 * the landing page's start button, and Play turns a list of paths and wait steps into clicks and
 * timed runs. Several tests end by checking that Errors holds no exception text. The Android tests
 * set the platform and permission mode before the start to steer the start gate.
 */
using System.Linq;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.FacebookClient;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.RomanceSystem;
using FenbeVex.SceneSystem;
using FenbeVex.StateMachines;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using Hollywood.Configs;
using Hollywood.Views.DecorationViews;
using Hollywood.Views.DressUpViews;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.IntroSystem;
using Hollywood.Views.PlayerImageViews;
using Hollywood.Views.QuestsViews.EpisideViews;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using Hollywood.Views.StoreViews;
using NodeCanvas.StateMachines;
using Facebook.Unity;
using Prime31;
using SocialBackend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests : EngineTest
    {
        /// <summary>
        /// Build index 1 is the scene the start loads; the start scene itself is index 0.
        /// </summary>
        static bool MainLoaded() { return SceneManager.GetSceneByBuildIndex(1).isLoaded; }

        [Fact]
        public void StartSceneLoadsTheMainSceneAdditively()
        {
            EngineHost.Start(0);
            // The start scene is active first. Once scene 1 has loaded, scene 0 is still loaded,
            // so the second scene came in additively.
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
            // The lambda stores the object it finds, so the value that ended the wait is returned
            // without a second search. RunUntil's default limit applies.
            Assert.True(EngineHost.RunUntil(() => (shown = Object.FindObjectOfType<T>()) != null));
            // The container is read after the start, once the game has set it.
            container = InjectableExtensions.GetContainer();
            return shown;
        }

        // The player leaves: the game saves on pause; then the engine starts afresh on the same device.
        static void LeaveAndRestart()
        {
            // Pausing and resuming trigger the save, and 2 seconds of running give it time to
            // finish before the quit.
            EngineHost.Pause(true);
            EngineHost.Pause(false);
            EngineHost.RunSeconds(2);
            EngineHost.Quit();
            // Reset clears the engine, so the scenes are registered again before the next start.
            EngineHost.Reset();
            Player.Scenes.Register();
        }

        [Fact]
        public void FirstStartPlaysTheIntroOnceAndHandsOnToTheLandingPage()
        {
            // On a first start the landing page comes with the intro view and the intro flag set.
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.NotNull(Object.FindObjectOfType<IntroSystemView>());
            Assert.True(game.Resolve<GlobalViewModel>().IsIntroPlaying);
            // The HUD waits behind the landing page.
            Assert.Null(Object.FindObjectOfType<HudView>());

            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            // The start button ends the intro: the IntroSequence checkpoint reaches step 1, the
            // flag clears and the HUD appears.
            Assert.True(game.Resolve<ICheckpointModel>().IsReached("IntroSequence", 1));
            Assert.False(game.Resolve<GlobalViewModel>().IsIntroPlaying);
            Assert.NotNull(Object.FindObjectOfType<HudView>());

            LeaveAndRestart();
            StartUntilShown<HudView>(out game);
            EngineHost.RunSeconds(1);
            // After the restart the saved checkpoint keeps both the intro and the landing page
            // away, and the whole run logged no error.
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
            // 60 experience points leave the level at 0, and the bar shows 60 of the 100 points
            // needed for the next step.
            game.Resolve<IResourceUtils>().ApplyTransaction(new GameResourceTransaction(xp, 60), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal("Level: 0", bar.experienceLevelText.text);
            Assert.Equal("60 / 100", bar.experiencePointsText.text);
        }

        [Fact]
        public void RomanceSystemStartsWithItsConfigsAndAStateMachineForEachCharacterInADate()
        {
            StartUntilShown<HudView>(out IContainer game);
            IRomanceModel romance = game.Resolve<IRomanceModel>();
            // The cooldown and the Dinner date come from the romance configs loaded at the start.
            Assert.Equal(3600, romance.Config.dateCooldownTime);
            Assert.NotNull(romance.GetDateConfig("Dinner"));
            // The romance state machine meets Nick at the first start and makes his state machine.
            CharacterConfig nick = game.Resolve<Config>().Characters.GetCharacterConfig("CharacterData_Nick");
            // Each character's state machine is a child named by the character id under the
            // RomanceController object.
            Assert.NotNull(GameObject.Find("RomanceController").transform.Find(nick.id));
            LeaveAndRestart();
            StartUntilShown<HudView>(out game);
            EngineHost.RunSeconds(1);

            Transform nickFsm = GameObject.Find("RomanceController").transform.Find(nick.id);
            // After the restart Nick's state machine rests in Idle, and the saved date state is
            // still TriggerDate.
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
            // Two seconds let the call ring and its start popup open.
            EngineHost.RunSeconds(2);
            // Closing the popup declines the date: the state stays TriggerDate, no date pins
            // appear and the next call is set later than now.
            Assert.True(EngineHost.Click("DateStartPopup(Clone)/closeButton"));
            EngineHost.RunSeconds(2);
            Assert.Equal(RomanceDateState.TriggerDate, romance.GetCharacterData(nick.id).dateState);
            Assert.Null(Object.FindObjectOfType<SimpleFinitePinView>());
            Assert.True(romance.CallTimestamp > game.Resolve<FenbeVex.Utilities.ITimeProvider>().Timestamp);

            // Only the call time is cleared this time, since the cooldown is still 0. The OK
            // button accepts the date.
            romance.CallTimestamp = 0;
            EngineHost.RunSeconds(2);
            Assert.True(EngineHost.Click("DateStartPopup(Clone)/okButton"));
            EngineHost.RunSeconds(2);
            // Four pin taps, one second apart, leave the date running in state Date.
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
            // The same four pins are back after the restart, and no logged error holds an
            // exception.
            Assert.Equal(4, Object.FindObjectsOfType<SimpleFinitePinView>().Length);
            Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
        }

        [Fact]
        public void TheThirdAppointmentSlotBoughtFromItsPopupOverTheCalendarTakesTheAppointment()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            // The HUD opens the calendar, and each of the three rounds starts the offered
            // appointment. After the third, the slot's unlock popup is clicked.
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
            // The calendar is still open and three appointments are running, one per slot.
            Assert.Equal(3, game.Resolve<FenbeVex.RelationshipSystem.RomanticAppointmentsViewModel>().GetActiveAppointments().Count);
            Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
        }

        // The player's commands: a click (and its two frames) or "wait SECONDS".
        static void Play(params string[] steps)
        {
            foreach (string step in steps)
            {
                // "wait " is 5 characters, so Substring(5) is the number. The invariant culture
                // reads "2.5" with a point whatever the system locale.
                if (step.StartsWith("wait ")) { EngineHost.RunSeconds(float.Parse(step.Substring(5), System.Globalization.CultureInfo.InvariantCulture)); continue; }
                // A failed click fails the test with the path as its message. Two frames then let
                // the click take effect.
                Assert.True(EngineHost.Click(step), step);
                EngineHost.Run(2);
            }
        }

        [Fact]
        public void AGrindQuestAcceptedFromThePhoneIsPlayedToItsCollectAndThenAgain()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            const string option = "DialogOptionView_OptionTypeNumber_1/optionButtonView/button", pin = "TaskPinView(Clone)/pinButton",
                open = "TaskPinView(Clone)/openedButton", ok = "QuestCompletedPopup(Clone)/okButton";
            // The first quest's path: answering the dialog, naming the player, finishing the quest
            // with its pin taps and closing the reward and reminder popups.
            Play("LandingViewDressUp(Clone)/startGameButton", "wait 3", option, "wait 2", "DialogButton_Quest1_CharacterData_Nick/button", "wait 2",
                "CharacterConversationView(Clone)/nextDialogButton", "wait 2", "PlayerNameSelectorView(Clone)/okButton", "wait 2",
                "QuestActiveButtonView(Clone)/optionButtonView/button", "wait 2", pin, open, open, "wait 1", pin, open, open, "wait 3", ok, "wait 3",
                "RewardDropDiscoveryItemView(Clone)/infoComponent/closeButton", "wait 3", "StandardReminderPopUp(Clone)/noButton", "wait 3", option, "wait 3");
            // The same grind quest is played twice, and its completion count must equal the round:
            // 1, then 2.
            for (int round = 1; round <= 2; round++)
            {
                Play("HudView(Clone)/exitLocationButton", "wait 3", "QuestSidebarViewPhoneItem(Clone)/questButton", "wait 2",
                    "QuestSidebarGrindQuestCharacterView(Clone)/characterButton", "wait 2", "QuestSidebarGrindQuestItem(Clone)/details/acceptQuestButton", "wait 3");
                // The accepted quest waits Available at its location; the item has closed with the phone.
                QuestModel quest = game.Resolve<IQuestsModel>().GetQuest(game.Resolve<IQuestCollectionConfig>().GetQuestById(301));
                Assert.Equal(QuestStateEnum.Available, quest.State);
                Assert.Null(Object.FindObjectOfType<QuestSidebarGrindQuestItem>());
                // The door leads to the quest's location. The quest button and the pin taps finish
                // it, and OK collects it.
                Play("Doors/DoorWisteriaLane/DoorView(Clone)/button", "wait 5", "QuestActiveButtonView(Clone)/optionButtonView/button", "wait 3",
                    pin, "wait 1", open, "wait 1", open, "wait 4", ok, "wait 3");
                Assert.Equal(QuestStateEnum.Collected, quest.State);
                Assert.Equal(round, quest.vo.timesQuestCompleted);
            }
            Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
        }

        [Fact]
        public void ARingingPhoneIsAnsweredByATapAtOnceAndUntouchedByItsTimeout()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            // A one-dialog conversation built in code for Nick's character is what rings here.
            var conversation = ScriptableObject.CreateInstance<Conversation>();
            conversation.name = "Call";
            var dialog = ScriptableObject.CreateInstance<Dialog>();
            dialog.character = game.Resolve<Config>().Characters.GetCharacterConfig("CharacterData_Nick");
            conversation.dialogs.Add(dialog);
            var quests = game.Resolve<GlobalViewModel>().quests;

            game.Resolve<ConversationManager>().Ring(conversation);
            EngineHost.RunSeconds(1);
            Assert.True(quests.PhoneIsRinging);
            // The view's button calls PhoneView.OnClick as the prefab's data wires it.
            Assert.True(EngineHost.Click("QuestPhoneView_Call/viewRect"));
            // The tap stops the ringing at once, without waiting for the timeout.
            Assert.False(quests.PhoneIsRinging);

            // Four seconds later a second ring is left alone, and it stops once
            // phoneRingTimeoutSec seconds have run.
            EngineHost.RunSeconds(4);
            game.Resolve<ConversationManager>().Ring(conversation);
            EngineHost.RunSeconds(1);
            Assert.True(quests.PhoneIsRinging);
            EngineHost.RunSeconds(game.Resolve<GameConfig>().phoneRingTimeoutSec);
            Assert.False(quests.PhoneIsRinging);
        }

        [Fact]
        public void AnEpisodeTransitionNotHiddenByItselfClosesOnAClickAfterItsTime()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            var view = Object.FindObjectOfType<EpisodeTransitionView>();
            // After 3 seconds the view is still visible, so it hasn't closed itself. The click on
            // its panel closes it.
            view.SetData("Season 1 - Episode 2", "Episode 2", "", 2, null, false);
            EngineHost.RunSeconds(3);
            Assert.True(view.IsVisible);
            Assert.True(EngineHost.Click("EpisodeTransitionView(Clone)/panelObject"));
            EngineHost.RunSeconds(3);
            Assert.False(view.IsVisible);
        }

        [Fact]
        public void StoreTabsExcludeEachOtherAndEachBarShowsItsTab()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            // The HUD's cash bar opens the store, and the energy toggle switches to the energy
            // items.
            Assert.True(EngineHost.Click("HudView(Clone)/headerPanel/cashBarPanel/cashBarView/button"));
            EngineHost.RunSeconds(1);
            Assert.True(EngineHost.Click("StoreView2(Clone)/energyToggle"));
            EngineHost.RunSeconds(1);
            Assert.NotNull(Object.FindObjectOfType<StoreResourcePurchaseItemEnergy>());

            // The store's own cash bar goes back to the cash tab, which the energy toggle had turned off.
            Assert.True(EngineHost.Click("StoreView2(Clone)/cashBarPanel/CashBarView(Clone)/button"));
            EngineHost.RunSeconds(1);
            // Exactly one toggle is on, cashToggle, and the energy items are gone.
            var on = Object.FindObjectOfType<StoreView2>().GetComponentsInChildren<Toggle>().Where(t => t.isOn);
            Assert.Equal(new[] { "cashToggle" }, on.Select(t => t.name));
            Assert.Null(Object.FindObjectOfType<StoreResourcePurchaseItemEnergy>());
        }

        // The start through the landing page, with quest 1's first conversation answered.
        static IContainer StartAndAnswerNick()
        {
            // Answers the first option of quest 1's opening conversation, giving a state where the
            // HUD's home button can be used.
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            EngineHost.RunSeconds(3);
            Assert.True(EngineHost.Click("CharacterConversationView(Clone)/optionsPanel/DialogOptionView_OptionTypeNumber_1/optionButtonView/button"));
            EngineHost.RunSeconds(3);
            return game;
        }

        [Fact]
        public void ClosingTheDecorationShopGivesTheNormalModeBack()
        {
            IContainer game = StartAndAnswerNick();
            // The home button switches the scene manager into decoration mode with the shop open.
            Assert.True(EngineHost.Click("HudView(Clone)/homeImageButton"));
            EngineHost.RunSeconds(2);
            Assert.Equal(SceneMode.Decoration, game.Resolve<IScenesManager>().CurrentSceneMode);

            // Closing the shop restores normal mode and removes the shop view. The last click
            // checks that the home button still responds.
            Assert.True(EngineHost.Click("DecorationShopView(Clone)/closeButton"));
            EngineHost.RunSeconds(1);
            Assert.Equal(SceneMode.Normal, game.Resolve<IScenesManager>().CurrentSceneMode);
            Assert.Null(Object.FindObjectOfType<DecorationShopView>());
            Assert.True(EngineHost.Click("HudView(Clone)/homeImageButton"));
        }

        [Fact]
        public void AShopItemViewShownWithAGearItemShowsTheNextItemsStatusBonus()
        {
            IContainer game = StartAndAnswerNick();
            Assert.True(EngineHost.Click("HudView(Clone)/homeImageButton"));
            EngineHost.RunSeconds(2);
            // The sofa's pin opens the decoration shop, and its first item view is used below.
            Assert.True(EngineHost.Click("SofaPin/PlayerImagePinButton(Clone)"));
            EngineHost.RunSeconds(2);

            // The sofa's item view shows a gear item (career icon, no amount), then the sofa again.
            DecorationStoreItemView view = Object.FindObjectOfType<DecorationShopView>().ShopItems[0].buttonView;
            DecorationStoreItem sofa = view.Item;
            // The gear item has one career gear bonus. Setting the sofa back must show the amount
            // under rewardPanel1 again.
            var gear = ScriptableObject.CreateInstance<FenbeVex.Game.PlayerImageSystem.HomeItemConfig>();
            gear.careerGearBonus = new[] { new FenbeVex.Game.CareerSystem.CareerGearBonus() };
            view.Item = new DecorationStoreItem { StoreItem = new DecorationItem { Config = sofa.StoreItem.Config, ItemConfig = gear } };
            view.Item = sofa;
            Assert.True(view.transform.Find("rewardPanel1/amount").gameObject.activeInHierarchy);
        }

        [Fact]
        public void AHideRequestWithNoShopOpenLeavesTheNextShopClosable()
        {
            IContainer game = StartAndAnswerNick();
            // Hide is asked for while no shop is open.
            game.Resolve<PlayerImageShopMediator>().HideShopPanel();

            // A shop opened afterwards still closes with its own close button.
            Assert.True(EngineHost.Click("HudView(Clone)/homeImageButton"));
            EngineHost.RunSeconds(2);
            Assert.True(EngineHost.Click("DecorationShopView(Clone)/closeButton"));
            EngineHost.RunSeconds(1);
            Assert.Null(Object.FindObjectOfType<DecorationShopView>());
        }

        [Fact]
        public void LeavingTheGameSchedulesTheEpisodeAndEnergyFullRemindersUnlessNotificationsAreOff()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Assert.True(EngineHost.Click("LandingViewDressUp(Clone)/startGameButton"));
            var energy = game.Resolve<Config>().GameResources.GetGameResource(GameResourceEnum.Energy);
            // 15 energy are spent so that the energy-full reminder has something to wait for. The
            // cancel empties the schedule list, so only what the pause adds is checked.
            game.Resolve<IResourceUtils>().ApplyTransaction(new GameResourceTransaction(energy, -15), TransactionBatchType.InGameWithoutDropItem);
            EtceteraAndroid.cancelAllNotifications();

            EngineHost.Pause(true);
            // Ordered by key, the episode reminder at 86400 seconds (24 hours) comes before the
            // energy reminder at 400.
            Assert.Equal(new[] { "86400 Your story is waiting for you on Wisteria Lane!", "400 Your energy is full!" },
                EtceteraAndroid.Scheduled.OrderBy(n => n.Key).Select(n => n.Value.secondsFromNow + " " + n.Value.title));
            // Resuming the game removes both scheduled reminders.
            EngineHost.Pause(false);
            Assert.Empty(EtceteraAndroid.Scheduled);

            // With notifications switched off in the settings, the next pause schedules nothing.
            Assert.True(EngineHost.Click("HudView(Clone)/settingsButton"));
            Assert.True(EngineHost.Click("GameSettingsPopup(Clone)/notificationToggle"));
            EngineHost.Pause(true);
            Assert.Empty(EtceteraAndroid.Scheduled);
        }

        [Fact]
        public void AnAddressTypedIntoTheHelpFormIsCheckedAtEachKeystrokeWithoutFreezing()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            Play("LandingViewDressUp(Clone)/startGameButton", "wait 2", "HudView(Clone)/settingsButton", "GameSettingsPopup(Clone)/helpButton", "wait 1");
            // Typing runs on a worker task with a 20 second limit, so a freeze fails the test
            // instead of hanging it. The typing's own result must also be true.
            var typing = System.Threading.Tasks.Task.Run(() => EngineHost.Type("SendReportPopup(Clone)/emailField", "angelina.bree.montgomery.smith@example.com"));
            Assert.True(typing.Wait(System.TimeSpan.FromSeconds(20)) && typing.Result);
            Assert.True(EngineHost.Type("SendReportPopup(Clone)/messageText", "The clue button stops the game."));
            // With both fields filled, the send button turns interactable.
            var send = Object.FindObjectOfType<Hollywood.Views.SendReportPopup>().GetComponentsInChildren<Button>().First(b => b.name == "sendButton");
            Assert.True(send.interactable);
        }

        [Fact]
        public void AnInviteCancelledAfterTheAutologinLeavesTheAutologinOn()
        {
            StartUntilShown<LandingViewDressUp>(out IContainer game);
            // The backend server is disposed when the using block ends.
            using (var backend = new SocialBackendServer())
            {
                // The social backend stand-in, and a social network user with no friends who picks none to invite.
                ((BackendServiceSettings)game.Resolve<IBackendServiceSettings>()).ServerUrl = backend.Url;
                FacebookStandIn.SetUser("fb-bob", "Bob", "public_profile", "user_friends", "email");
                FacebookStandIn.GraphAnswers[new GetFriendsFacebookRequest().Query] = "{\"data\":[]}";
                var social = game.Resolve<ISocialSystemModel>();
                var persistent = game.Resolve<ISocialSystemPersistentModel>();
                // Each OnRequestSent raise is counted. With autologin on, Init logs in by itself
                // and produces the first result.
                int results = 0;
                social.OnRequestSent += (success, cancelled) => results++;
                persistent.UseAutologin = true;
                social.Init();
                Assert.True(EngineHost.RunUntil(() => results == 1) && social.IsLoggedIn);

                // An invite with no friend chosen ends at once with a second result, and a second
                // later autologin is still on.
                social.Invite(null);
                Assert.Equal(2, results);
                EngineHost.RunSeconds(1);
                Assert.True(persistent.UseAutologin);
            }
            // The social network user and its graph answers are cleared after the backend is gone.
            FacebookStandIn.Reset();
        }

        [Fact]
        public void AndroidPermissionGrantedOnRequestReloadsTheStartSceneThenStartsTheGame()
        {
            StandInSettings.Platform = RuntimePlatform.Android;
            StandInSettings.Permissions = "grant-on-request";
            EngineHost.Start(0);
            // On Android with the permission granted on request, the gate object exists and the
            // main scene hasn't loaded yet.
            var firstGate = Object.FindObjectOfType<AndroidGameStart>();
            Assert.NotNull(firstGate);
            Assert.False(MainLoaded());

            // The granted callback queued the reload; Update drains it and scene 0 loads afresh, now allowed.
            Assert.True(EngineHost.RunUntil(MainLoaded, 10));
            // Unity's == treats a destroyed object as null, while Assert.Null checks the plain
            // reference. The reload destroyed the first gate.
            Assert.True(firstGate == null);
        }

        [Fact]
        public void AndroidPermissionRefusedStillStartsTheGame()
        {
            StandInSettings.Platform = RuntimePlatform.Android;
            StandInSettings.Permissions = "denied";
            EngineHost.Start(0);
            // The gate found right after the start, checked again once the main scene has loaded.
            var gate = Object.FindObjectOfType<AndroidGameStart>();

            Assert.True(EngineHost.RunUntil(MainLoaded, 10));
            // No reload: the same gate drained its queue and the start scene stayed.
            Assert.True(gate != null);
            // The active scene is still build index 0, the start scene.
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
