/*
 * Plays conversations built in code through the ConversationManager and checks what playing them
 * leaves behind. The constructor registers the views and managers the manager needs, resolves it,
 * and calls Init and HandleSceneLoaded before any test starts a conversation. Each test creates
 * dialog nodes, links them into a graph, and starts the conversation with callbacks that continue
 * it. It then clicks through options, bubbles and the final popup while pumping frames. Finally it
 * checks the checkpoints, the conversation flags and the pending resource transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Hollywood.Views;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Enums;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using Hollywood.Managers;
using Hollywood.Views.DialogSystemViews;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// A story conversation played through the ConversationManager and its views as GameContext registers them; the
    /// caller's part (placing the bubble, checking the resources of a chosen option) is done as the quest states do.
    /// </summary>
    public class DialogTests : GameWorldTest
    {
        readonly ConversationManager conversations;
        readonly GlobalViewModel viewModel;

        public DialogTests()
        {
            FirstStart();
            var resources = new ResourceManager();
            resources.MapInterface<ICharacterConversationView, CharacterConversationView>();
            resources.MapInterface<IPhoneConversationView, PhoneConversationView>();
            resources.MapInterface<IPhoneView, PhoneView>();
            ioc.RegisterSingelton<IResourceManager>(resources);
            ioc.RegisterSingelton(new GameObject("UICanvas", typeof(RectTransform)).AddComponent<UICanvasView>());
            ioc.RegisterSingelton(new GameObject("WorldCanvas", typeof(RectTransform)).AddComponent<WorldUICanvasView>());
            ioc.RegisterSingelton(new GameObject("GameUIPanel", typeof(RectTransform)).AddComponent<GameUIPanelView>());
            ioc.RegisterSingelton<IWidgetManager, WidgetManager>();
            ioc.RegisterSingelton<PopUpManager, PopUpManager>();
            ioc.RegisterSingelton<ICameraManager, CameraManager>();
            ioc.RegisterSingelton<IScenesManager, ScenesManager>();
            ioc.RegisterSingelton<ViewUtil, ViewUtil>();
            ioc.RegisterSingelton<ConversationManager, ConversationManager>();

            viewModel = ioc.Resolve<GlobalViewModel>();
            conversations = ioc.Resolve<ConversationManager>();
            conversations.Init();
            conversations.HandleSceneLoaded("Test");
        }

        /// <summary>
        /// Every node gets the same test character and is appended to the conversation's dialogs,
        /// so creation order is list order. With no rewards passed, gameResourceRewards is an empty
        /// list, not null.
        /// </summary>
        T Node<T>(Conversation conversation, string key, params GameResourceTransaction[] rewards) where T : DialogBase
        {
            var node = ScriptableObject.CreateInstance<T>();
            node.Init();
            node.TextKey = key;
            node.paretConversation = conversation;
            node.character = Resources.Load<CharacterConfig>("Test/Anna");
            node.gameResourceRewards = rewards.ToList();
            conversation.dialogs.Add(node);
            return node;
        }

        /// <summary>
        /// Sets both sides of the edge; outputs keep the order of the Link calls.
        /// </summary>
        static void Link(DialogBase from, DialogBase to)
        {
            from.outputs.Add(to);
            to.inputs.Add(from);
        }

        GameResourceTransaction Give(GameResourceEnum resource, int amount)
        {
            // Uses the resource's config object itself, so the pending transactions hold the
            // instance that Assert.Same compares against later.
            return new GameResourceTransaction(config.GameResources.GetGameResource(resource), amount);
        }

        // Clicks the bubble every frame (the first click of a line completes its typing, the next one closes it)
        // until the condition holds.
        void ClickUntil(Func<bool> done)
        {
            Assert.True(EngineHost.RunUntil(() =>
            {
                // ClickAction is null when no bubble is waiting for a click, and that frame is
                // then only pumped; the limit of 600 bounds the whole loop.
                var click = viewModel.ActiveConversationView.ClickAction;
                if (click != null) click();
                return done();
            }, 600));
        }

        [Fact]
        public void ConversationPlayedToItsEndSetsTheFlagsPendingTransactionsAndPopupCheckpoint()
        {
            var conversation = ScriptableObject.CreateInstance<Conversation>();
            var hello = Node<Dialog>(conversation, "conv.hello");
            var yes = Node<DialogOption>(conversation, "conv.yes", Give(GameResourceEnum.Cash, 50));
            // AcceptQuest with number One is what makes accepted true and dialogOptionTypeNumber
            // One once this option is chosen.
            yes.dialogOptionType = DialogBase.DialogOptionType.AcceptQuest;
            yes.dialogOptionTypeNumber = DialogBase.DialogOptionTypeNumber.One;
            var no = Node<DialogOption>(conversation, "conv.no");
            no.dialogOptionType = DialogBase.DialogOptionType.TurnDownQuest;
            var bye = Node<Dialog>(conversation, "conv.bye", Give(GameResourceEnum.Diamonds, 2));
            bye.dialogOptionType = DialogBase.DialogOptionType.Finish;
            // A placeholder PopupView is attached to the last line, and popupTag is the checkpoint
            // key that the popup's OK records.
            bye.customPopUp = EngineHost.Placeholder(typeof(PopupView)).GetComponent<PopupView>();
            bye.popupTag = "ConversationTestPopup";
            Link(hello, yes);
            Link(hello, no);
            Link(yes, bye);

            // The option callback continues straight from the chosen option and ignores its cost;
            // the position callback places every line at a default DialogPosition.
            conversations.StartConversation(conversation, hello, true, false, true,
                (option, cost, show) => conversations.ContinueConversation(option, show),
                (dialog, transition, sceneChanged) => conversations.ContinueSetDialogPosition(new DialogPosition(), dialog, true, sceneChanged));
            Func<DialogOptionView[]> options = Object.FindObjectsOfType<DialogOptionView>;
            // Two option views appear, one for each output of hello.
            Assert.True(EngineHost.RunUntil(() => options().Length == 2, 100));
            Assert.True(viewModel.quests.ConversationShown);

            // The view whose name ends in _1 is the yes option, as the accepted flag and type
            // number One checked next show.
            options().Single(x => x.name.EndsWith("_1")).clickAction();
            Assert.True(EngineHost.RunUntil(() => conversations.accepted, 100));
            Assert.Equal(DialogBase.DialogOptionTypeNumber.One, conversations.dialogOptionTypeNumber);
            // Not finished yet, because bye still follows yes.
            Assert.False(conversations.finished);

            // The last line's popup shows once its text is closed; its OK records the tag and adds the line's rewards.
            ClickUntil(() => Object.FindObjectOfType<PopupView>() != null);
            Object.FindObjectOfType<PopupView>().OkButtonClicked();
            Assert.True(EngineHost.RunUntil(() => conversations.finished, 100));

            Assert.True(ioc.Resolve<ICheckpointModel>().HasCheckpoint("ConversationTestPopup"));
            Assert.False(viewModel.quests.ConversationShown);
            // Two transactions: 50 Cash from yes and 2 Diamonds from bye. The no option was not
            // chosen, and hello carries no rewards.
            Assert.Equal(2, conversations.GetPendingTransactions.Count);
            // Each chosen line's resources wait once in the resource utils for the quest state to apply.
            var pending = resUtils.GetAndResetPendingTransactions();
            // The amounts come out in the order the lines were played.
            Assert.Equal(new[] { 50, 2 }, pending.Select(x => x.amount));
            Assert.Same(config.GameResources.GetGameResource(GameResourceEnum.Cash), pending[0].resource);
        }

        [Fact]
        public void TaggedPopupOfAnEarlierConversationIsNotShownAgain()
        {
            // The popup's checkpoint is set before the conversation starts, as an earlier
            // conversation's OK would leave it.
            executor.Execute(new UpdateCheckpointCommand("SeenPopup", 1));
            var conversation = ScriptableObject.CreateInstance<Conversation>();
            var only = Node<Dialog>(conversation, "conv.only", Give(GameResourceEnum.Cash, 5));
            only.dialogOptionType = DialogBase.DialogOptionType.Finish;
            only.customPopUp = EngineHost.Placeholder(typeof(PopupView)).GetComponent<PopupView>();
            only.popupTag = "SeenPopup";

            // No option callback is passed, because this line has no outputs and so offers no
            // choice.
            conversations.StartConversation(conversation, only, true, false, true, null,
                (dialog, transition, sceneChanged) => conversations.ContinueSetDialogPosition(new DialogPosition(), dialog, true, sceneChanged));
            ClickUntil(() => conversations.finished);

            // With its checkpoint already set, the popup is skipped, yet the conversation still
            // finishes.
            Assert.Null(Object.FindObjectOfType<PopupView>());
            // Without the popup its line's rewards are not taken.
            Assert.Empty(conversations.GetPendingTransactions);
        }
    }
}
