using System;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Facebook.Settings;
using FenbeVex.Core.Social.Impl.Auth;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Client;
using FenbeVex.Core.SocialSystem.FacebookClient;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Core.SocialSystem.Messaging;
using FenbeVex.Core.Tasks;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using SocialBackend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The store provider as GameContext builds it (billing answers unpaid), and the social services as
    /// GameContext.RegisterSocialSystemServices registers them, talking over HTTP to the backend stand-in on 127.0.0.1.
    /// </summary>
    public class SocialTests : GameWorldTest, IDisposable
    {
        public SocialTests()
        {
            FirstStart();
            FacebookStandIn.Reset();
            ioc.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>();
        }

        /// <summary>
        /// new hides the base Dispose. It resets FacebookStandIn so that its user and graph answers
        /// do not carry into the next test, then runs the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            FacebookStandIn.Reset();
            base.Dispose();
        }

        PurchaseItem Pack(CurrencyType currency, int price)
        {
            var pack = ScriptableObject.CreateInstance<PurchaseItem>();
            pack.currencyType = currency;
            pack.price = price;
            // Each pack uses the same product id, grants 5 diamonds and has empty location and
            // image lists.
            pack.googlePlayItemId = "diamonds_5";
            pack.resources = new[] { new GameResourceTransaction(config.GameResources.GetGameResource(GameResourceEnum.Diamonds), 5) };
            pack.locations = new GameLocationTransaction[0];
            pack.playerImageItems = new GamePlayerImageItemTransaction[0];
            return pack;
        }

        MZStoreProvider Store(PurchaseItem pack)
        {
            // The queue is registered and initialised first, because the bridge takes it in its
            // constructor.
            ioc.RegisterSingelton<IUITaskQueue, UITaskQueue>();
            ioc.Resolve<IUITaskQueue>().Init();
            ioc.RegisterSingelton(new StartupConfigModel { UsingStartupConfig = new StartupConfig { name = "Local", serverUrl = "http://127.0.0.1:1" } });
            var store = new MZStoreProvider(new GooglePlayNativeBridge(ioc.Resolve<IUITaskQueue>()), "/androidPayment.json?a=payment");
            ioc.RegisterSingelton<IStoreProvider>(store);
            // Inject resolves the provider's dependencies from the container, so the registrations
            // above must come first; Init then lists the single pack.
            store.Inject();
            store.Init(new[] { pack }, null);
            return store;
        }

        [Fact]
        public void ASoftCurrencyPackIsPaidInCashAndRefusedWithoutIt()
        {
            var pack = Pack(CurrencyType.SoftCurrency, 200);
            var store = Store(pack);
            int diamonds = Amount(3);
            Assert.True(store.CanBePurchased(pack));
            // The 200 soft-currency pack takes the checked amount from 300 to 100 and adds 5
            // diamonds. It settles at once, so no purchase is left in progress, and the remaining
            // 100 cannot cover another pack.
            store.PurchaseProduct(pack);
            Assert.Equal(100, Amount(2));
            Assert.Equal(diamonds + 5, Amount(3));
            Assert.False(store.PurchaseInProgress);
            Assert.False(store.CanBePurchased(pack));
            store.Uninit();
        }

        [Fact]
        public void ARealMoneyPackThatBillingLeavesUnpaidGivesNothing()
        {
            var pack = Pack(CurrencyType.RealMoney, 0);
            var store = Store(pack);
            int diamonds = Amount(3);
            PurchaseItem canceled = null;
            store.onPurchaseCanceled += item => canceled = item;
            store.PurchaseProduct(pack);
            // Billing's answer reaches the provider through the UI task queue, which runs on the time provider's tick.
            ioc.Resolve<ITimeProvider>().Update();
            // The cancel event carries the same pack, and neither amount changes.
            Assert.Same(pack, canceled);
            Assert.False(store.PurchaseInProgress);
            Assert.Equal(diamonds, Amount(3));
            Assert.Equal(300, Amount(2));
            store.Uninit();
        }

        /// <summary>
        /// Steps the engine for up to 3000 frames with a 2 ms sleep after each, roughly 6 seconds
        /// plus stepping time, and stops as soon as done holds. It returns the final check, so a
        /// timeout yields false.
        /// </summary>
        static bool Pump(Func<bool> done)
        {
            for (int frame = 0; frame < 3000 && !done(); frame++)
            {
                EngineHost.Step();
                Thread.Sleep(2);
            }
            return done();
        }

        static bool Wait(IAct act)
        {
            // An act counts only if it completes within the pump and also succeeds.
            return Pump(() => act.Complete) && act.Success;
        }

        // A player's device: the services registered afresh as GameContext registers them, the social network's user
        // set, and the login run as SocialSystemModel.Login runs it (data source login, then a message sync).
        IAct LogIn(SocialBackendServer backend, string id, string name, string friendId, string linkedUser = "")
        {
            // Logging out first drops the previous device's Facebook session, so each call starts
            // a new login.
            FB.LogOut();
            FacebookStandIn.SetUser(id, name, "public_profile", "user_friends", "email");
            // The friends query answers with a single friend whose id is friendId, so GetFriends
            // later returns exactly one profile.
            FacebookStandIn.GraphAnswers[new GetFriendsFacebookRequest().Query] =
                "{\"data\":[{\"id\":\"" + friendId + "\",\"name\":\"Friend\",\"picture\":{\"data\":{\"url\":\"\"}}}]}";
            var settings = new BackendServiceSettings { DeviceType = 0u, GameKey = "housewives", ServerUrl = backend.Url };
            ioc.RegisterSingelton<ITransport, WWWTransport>();
            ioc.RegisterSingelton<IBackendServiceSettings>(settings);
            ioc.RegisterSingelton<ISocialSystemPersistentModel, SocialSystemPersistentModel>();
            ioc.RegisterSingelton<IAuthModel>(new AuthModel<UnityWebRequestTransport>(settings, new FacebookServiceSettings { ApplicationId = "0" }, null));
            ioc.RegisterSingelton<IFacebookClient, FacebookClient>(false);
            ioc.RegisterSingelton<ISocialSystemClient, SocialSystemClient>(false);
            ioc.RegisterSingelton<ISocialSystemDataSourceProvider, SocialSystemDataSourceProvider>(false);
            ioc.RegisterSingelton<IMessagesModel, MessagesModel>(false);
            // A non-empty LinkedUserID ties the save to a social account. The refusal test passes
            // an id that differs from the user logging in.
            ioc.Resolve<ISocialSystemPersistentModel>().LinkedUserID = linkedUser;
            IAct login = null;
            ioc.Resolve<ISocialSystemDataSourceProvider>().Login(act => login = act);
            // Waits only until the login callback fires, whatever its result; messages are synced
            // only when the login succeeded.
            Assert.True(Pump(() => login != null));
            if (login.Success)
            {
                Assert.True(Wait(ioc.Resolve<IMessagesModel>().SyncMessages()));
            }
            return login;
        }

        [Fact]
        public void AGiftSentToAFriendArrivesInTheFriendsIncomingListAndIsCollectedOnce()
        {
            using (var backend = new SocialBackendServer())
            {
                // Bob logs in first so that he exists on the backend. Ann's login then finds him
                // as her one friend, and her user id is read from the settings her login filled.
                Assert.True(LogIn(backend, "fb-bob", "Bob", "fb-ann").Success);
                Assert.True(LogIn(backend, "fb-ann", "Ann", "fb-bob").Success);
                string ann = ioc.Resolve<IBackendServiceSettings>().ApplicationUserId;
                SocialSystemProfile bob = ioc.Resolve<ISocialSystemDataSourceProvider>().GetFriends().Single();
                Assert.Equal("fb-bob", bob.FacebookId);
                // The gift is addressed to Bob's backend user id.
                var gift = new SocialSystemMessage { uid = bob.UserId, category = SocialSystemMessageCategory.friends, type = SocialSystemMessageType.purchasedGift, key = "3" };
                Assert.True(Wait(ioc.Resolve<IMessagesModel>().SendMessage(gift)));

                // Logging in as Bob registers fresh services, so his inbox comes only from the
                // backend sync.
                Assert.True(LogIn(backend, "fb-bob", "Bob", "fb-ann").Success);
                var inbox = ioc.Resolve<IMessagesModel>();
                SocialSystemMessage received = inbox.Messages.Single();
                // The received message's uid is the sender, Ann.
                Assert.Equal(ann, received.uid);
                Assert.Equal(SocialSystemMessageType.purchasedGift, received.type);
                Assert.True(Wait(inbox.AcceptMessageWithMaxAmount(received)));
                Assert.Empty(inbox.Messages);
                // A second accept of the same message still succeeds, but the sync below finds
                // nothing left, so the gift was collected once.
                Assert.True(Wait(inbox.AcceptMessageWithMaxAmount(received)));

                // Another device of Bob's syncs from the backend: nothing is left to collect.
                Assert.True(LogIn(backend, "fb-bob", "Bob", "fb-ann").Success);
                Assert.Empty(ioc.Resolve<IMessagesModel>().Messages);
            }
        }

        [Fact]
        public void ASaveLinkedToAnotherSocialAccountRefusesTheLogin()
        {
            using (var backend = new SocialBackendServer())
            {
                // Bob logs in with the save linked to fb-ann, so the login fails and leaves no
                // session and no user id.
                Assert.False(LogIn(backend, "fb-bob", "Bob", "fb-ann", "fb-ann").Success);
                Assert.False(ioc.Resolve<IAuthModel>().IsLoggedIn);
                Assert.Null(ioc.Resolve<IBackendServiceSettings>().ApplicationUserId);
            }
        }
    }
}
