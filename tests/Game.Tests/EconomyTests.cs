/*
 * Runs economy flows on the shared world after FirstStart, which the constructor calls so every
 * test begins from 15 energy, 300 of resource 2 and 20 of resource 3. Give turns a resource enum
 * and a signed amount into a transaction, and Job builds a career job config from such
 * transactions, so costs are negative amounts. The tests cover a resource command executor that
 * can refuse and show a popup, energy regeneration over shifted time, XP level-ups with their
 * reward command, and a career job stepped through its states and sorted the way the tabs sort.
 * Time is moved by changing the offsets on the TimeProviderModel singleton.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.RelationshipSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.XPSystem;
using Hollywood.Views.CareerViews;
using Hollywood.Views.HeaderViews;
using NodeCanvas.StateMachines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Resources, energy, XP level-ups and a career job on the world GameWorldTest builds after the first start.
    /// </summary>
    public class EconomyTests : GameWorldTest
    {
        public EconomyTests()
        {
            FirstStart();
        }

        GameResourceTransaction Give(GameResourceEnum resource, int amount)
        {
            // The resource config is looked up in the loaded game resources, so the enum needs an
            // entry there.
            return new GameResourceTransaction(config.GameResources.GetGameResource(resource), amount);
        }

        // A job as the career data holds one: its graph's steps are Location, Wait (CareerWaitAction) and Reward; it
        // costs the given resource, waits ten minutes and pays diamonds.
        CareerJobModel Job(GameResourceEnum resource, int cost)
        {
            var job = ScriptableObject.CreateInstance<CareerJobConfig>();
            job.name = "NewsJob";
            job.Graph = Resources.Load<FSM>("Test/Career/JobFSM");
            // The cost is stored as a negative transaction, so a cost of 10 removes 10.
            job.Cost = Give(resource, -cost);
            job.Rewards = new[] { Give(GameResourceEnum.Diamonds, 4) };
            job.WaitingDuration = 600;
            // The job reads time from the container's provider, so changing the offsets on
            // TimeProviderModel moves its clock.
            return new CareerJobModel(job, null, ioc.Resolve<ITimeProvider>());
        }

        [Fact]
        public void ACommandShortOfEnergyIsRefusedWithTheOutOfResourcePopupAndRunsOnceAffordable()
        {
            // Registers the UI pieces the resource executor uses to show a popup when a command
            // cannot be paid for. Timer is made once per resolve.
            ioc.RegisterSingelton(new GameObject("UICanvas", typeof(RectTransform)).AddComponent<UICanvasView>());
            ioc.RegisterSingelton<IResourceManager, ResourceManager>();
            ioc.RegisterSingelton<IWidgetManager, WidgetManager>();
            ioc.RegisterSingelton<PopUpManager, PopUpManager>();
            ioc.RegisterSingelton<IResourceCommandExecutor, ResourceCommandExecutor>();
            ioc.Register<Timer, Timer>();
            var popups = ioc.Resolve<PopUpManager>();
            popups.Init();
            var resourceExecutor = ioc.Resolve<IResourceCommandExecutor>();
            var job = Job(GameResourceEnum.Energy, 18);

            // 18 energy against 15 is refused. The out-of-resource popup shows, energy stays at 15
            // and the job stays new.
            Assert.False(resourceExecutor.Execute(new CareerActivateJobCommand(job)));
            Assert.True(popups.IsShown<OutOfResourcePopup>());
            Assert.Equal(15, resUtils.GetEnergy());
            Assert.True(job.IsNew);

            // The refill brings energy to 20. The retry then pays 18, leaves 2 and moves the job
            // to its Location step.
            resUtils.ApplyTransaction(new EnergyRefillTransaction(), TransactionBatchType.InGameWithoutDropItem);
            Assert.True(resourceExecutor.Execute(new CareerActivateJobCommand(job)));
            Assert.Equal(2, resUtils.GetEnergy());
            Assert.Equal(CareerJobState.Location, job.CurrentState);
        }

        [Fact]
        public void SpentEnergyRefillsOnePointAnIntervalAndARefillFillsItUp()
        {
            var energy = config.GameResources.GetGameResource(GameResourceEnum.Energy);
            // Spending 5 of 15 leaves 10. Ten minutes later it reads 12, so here one point returns
            // every five minutes.
            resUtils.ApplyTransaction(new GameResourceTransaction(energy, -5), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal(10, resUtils.GetEnergy());

            ioc.Resolve<TimeProviderModel>().MinOffset += 10;
            Assert.Equal(12, resUtils.GetEnergy());

            // The refill sets 20, and an hour later it still reads 20, so regeneration adds
            // nothing at that level.
            resUtils.ApplyTransaction(new EnergyRefillTransaction(), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal(20, resUtils.GetEnergy());
            ioc.Resolve<TimeProviderModel>().HourOffset += 1;
            Assert.Equal(20, resUtils.GetEnergy());
        }

        [Fact]
        public void AnXPLevelUpIsAnnouncedWithItsRewardsAndPaysThemOnce()
        {
            ioc.RegisterSingelton<IClothesLibrary, ClothesLibrary>();
            // With steps of 10 and 20 and a cap of 10, gaining 12 XP crosses only the first step.
            config.Game.experienceLevelCap = 10;
            config.Game.xpLevelSteps = new[] { 10, 20 };
            config.Game.xpLevelUpRewards = new[]
            {
                new XPLevelUpReward { level = 1, gameResourceRewards = new[] { Give(GameResourceEnum.Cash, 50) }, locationStateChanges = new LocationStateChange[0] },
                new XPLevelUpReward { level = 2, gameResourceRewards = new[] { Give(GameResourceEnum.Cash, 80) }, locationStateChanges = new LocationStateChange[0] }
            };
            var xp = new XPManager();
            xp.Inject();
            xp.Init(config.GameResources, config.Game.xpLevelUpRewards);
            XPLevelUpData shown = null;
            xp.OnXPLevelUp += data => shown = data;

            // The level-up is announced during the transaction itself: level 1 reached, one level
            // gained and a first reward of 50. Resource 4 reads 2 afterwards.
            resUtils.ApplyTransaction(Give(GameResourceEnum.Experience, 12), TransactionBatchType.InGameWithoutDropItem);
            Assert.Equal(1, shown.userXpLevel);
            Assert.Equal(1, shown.leveledUpAmount);
            Assert.Equal(50, shown.resRewards[0].Value);
            Assert.Equal(2, Amount(4));

            // Both executions succeed, but cash ends at 300 + 50 = 350, so the rewards were paid
            // once.
            Assert.True(executor.Execute(new GiveXPLevelUpRewardsCommand()));
            Assert.True(executor.Execute(new GiveXPLevelUpRewardsCommand()));
            Assert.Equal(350, Amount(2));
        }

        [Fact]
        public void ACareerJobIsActivatedRunThroughItsStepsSpedUpAndCollected()
        {
            new CareerSystem().RegisterServices(ioc);
            // CareerSystem.Init starts the tracking helper the speed-up reports to; the rest of Init needs the views.
            typeof(CareerTrackingHelper).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(ioc.Resolve<CareerTrackingHelper>(), null);
            var job = new CareerJobViewModel(Job(GameResourceEnum.Cash, 10));
            job.Inject();

            // Activating pays 10 cash (300 to 290) and enters Location, where speed-up is not
            // offered.
            job.Activate();
            Assert.Equal(290, Amount(2));
            Assert.Equal(CareerJobState.Location, job.CurrentState);
            Assert.False(job.CanSpeedup());

            // Promote moves the job to the wait step, where it cannot be promoted again.
            job.Promote();
            Assert.True(job.IsWaiting);
            Assert.False(job.CanPromote());

            // Speed-up spends 5 diamonds (20 to 15) and skips the rest of the wait to the reward
            // step.
            job.Speedup();
            Assert.Equal(15, Amount(3));
            Assert.True(job.IsRewardState);

            // Collect pays the reward of 4 diamonds (15 to 19). A completed job cannot be
            // activated again.
            job.Collect();
            Assert.Equal(19, Amount(3));
            Assert.True(job.IsComplete);
            Assert.False(job.CanActivate());
        }

        [Fact]
        public void CareerJobsOfOneTypeAreListedByWhenTheirCurrentStepStarted()
        {
            new CareerSystem().RegisterServices(ioc);
            var first = new CareerJobViewModel(Job(GameResourceEnum.Cash, 10));
            var second = new CareerJobViewModel(Job(GameResourceEnum.Cash, 10));
            first.Inject();
            second.Inject();
            first.Activate();
            // Moves the clock one minute, so the second job's Location step starts later than the
            // first job's.
            ioc.Resolve<TimeProviderModel>().MinOffset += 1;
            second.Activate();

            // The order both job tabs sort their lists in.
            var tab = new GameObject("Tab").AddComponent<CareerTrainingJobsTabView>();
            // SortJobs is a private instance method of the base tab class. CreateDelegate binds it
            // to this tab so it can serve as the list's comparison.
            var sortJobs = (Comparison<CareerJobViewModel>)Delegate.CreateDelegate(typeof(Comparison<CareerJobViewModel>), tab,
                typeof(AbstractCareerJobsTabView).GetMethod("SortJobs", BindingFlags.Instance | BindingFlags.NonPublic));
            var jobs = new List<CareerJobViewModel> { first, second };
            jobs.Sort(sortJobs);
            // The job whose current step started earlier comes first.
            Assert.Equal(new[] { first, second }, jobs);
        }
    }
}
