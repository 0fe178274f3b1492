/*
 * Runs the dialog side of one quest as a game lifecycle state, chosen by the QuestDialogState
 * passed to the constructor. OnStart either starts a coroutine that moves quest characters, rings
 * the phone or waits for any open conversation, then plays the call-to-action or arrival
 * conversation and acts on its result, or it plays the end flow of reward popups and collection.
 * Quest state changes come back through a QuestModelEvent listener and pick the next state: global
 * update, quest event, click UI or furniture purchase. Each switch sets NextState and IsDone and
 * then raises OnDone for the owner. Scene loads during a conversation respawn the quest's
 * characters so the dialog can be positioned again. OnStart registers the listeners and Uninit
 * removes them.
 */
using FenbeVex.Game.Characters;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Game.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.Patterns;
using FenbeVex.ResourcesEngine;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Controllers.Commands;
using FenbeVex.Core.UI;
using FenbeVex.CheckpointSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game;
using FenbeVex.Controller.Commands.Quests;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Game.QuestSystem.Utilities.Visual;
using FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RewadsSystem;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hollywood.Configs;
using Hollywood.Views.LocationSystem;
using Hollywood.Views.QuestsViews;
using Hollywood.Views.VisualEffects;
using CoroutineItem = FenbeVex.Utilities.CoroutineExecutor.CoroutineItem;

namespace FenbeVex.QuestEngine.States
{
    public class QuestDialogPlayingState : Injectable, ISingleton, IManager, IGameLifecycleState
    {
        [Inject]
        DefaultCharacterManager defaultCharacterManager;
        [Inject]
        IGameController gameController { set; get; }
        [Inject]
        GlobalViewModel viewModel { set; get; }
        [Inject]
        IGameResourceModel resModel { set; get; }
        [Inject]
        LocationModel locationModel { set; get; }
        [Inject]
        LocationConfigCollection locationConfig { set; get; }
        [Inject]
        IQuestsModel questsModel { set; get; }
        [Inject]
        ICheckpointModel checkpoints { set; get; }
        [Inject]
        ICharacterCollectionConfig characters { set; get; }
        [Inject]
        IGameResourceCollection allGameResources { set; get; }
        [Inject]
        IQuestCollectionConfig questsConfig { set; get; }
        [Inject]
        GameConfig gameConfig { set; get; }
        [Inject]
        IResourceUtils resUtils { set; get; }
        [Inject]
        RewardsSystemUtils rewardUtils { set; get; }
        [Inject]
        PopUpManager popUpManager { get; set; }
        [Inject]
        ICommandExecutor commandExecutor { get; set; }
        [Inject]
        IScenesManager sceneManager { get; set; }
        [Inject]
        IResourceManager resManager { get; set; }
        [Inject]
        ICharacterFactory characterFactory { get; set; }
        [Inject]
        IWidgetManager widgetManager { get; set; }
        [Inject]
        IRandomGenerator random { get; set; }
        [Inject]
        IQuestUtilities questUtils { get; set; }
        [Inject]
        ILocalizationManager localization { get; set; }
        [Inject]
        IEventManager eventManager { get; set; }
        [Inject]
        UnityEngine.ILogger logger { get; set; }
        [Inject]
        IDressUpHelper dressUpHelper { get; set;}
        [Inject]
        EpisodesManager episodeManager { get; set; }
        [Inject]
        ConversationManager conversationManager { get; set;}
        [Inject]
        IQuestVisualUtility questVisualUtility { get; set; }
        [Inject]
        IQuestVisualData questVisualData { get; set; }
        [Inject]
        DialogVisualUtility dialogVisualUtility { get; set; }
        [Inject]
        ShowQuestActiveWindowBehaviour showQuestActiveWindow { get; set; }
        [Inject] ICameraManager cameraManager { get; set; }

        /// <summary>
        /// Raised by every Switch* method after nextState and isDone are set, so a listener that
        /// reads NextState or IsDone sees the new values.
        /// </summary>
        public event Action OnDone;

        /// <summary>
        /// Parent transform for characters that are moved or spawned. OnStart sets it from
        /// QuestsObjectsView, and LoadCharactersRoutine reads that view again after a scene load.
        /// </summary>
        Transform questsObjectsTranform;

        private IGameLifecycleState nextState;
        /// <summary>
        /// Once set, nothing in this class clears it. StartQuestInteraction checks it after the
        /// arrival conversation so it stops if an event handler has already switched state.
        /// </summary>
        private bool isDone;

        QuestModel questInProgress;
        QuestDialogState dialogState;

        bool playFinishedConversation;
        bool isPhone;
        bool outside;
        bool autoStart;
        bool activateQuestWindowActive = false;
        /// <summary>
        /// Guards StartQuestInteractionRoutine against overlapping interactions. The coroutine sets
        /// it when it begins and clears it on most of its exit paths. Uninit also clears it.
        /// </summary>
        private bool questInteractionInProgress = false;

        /// <summary>
        /// Stores the quest and how this state should begin. The view model is assigned here
        /// directly, apart from the injected members, because other calls rely on it.
        /// </summary>
        public QuestDialogPlayingState(QuestModel quest, QuestDialogState dialogState, GlobalViewModel viewModel,
            bool playFinishedConversation = false, bool isPhone = false, bool autoStart = false)
        {
            this.viewModel = viewModel;
            this.playFinishedConversation = playFinishedConversation;
            this.isPhone = isPhone;

            questInProgress = quest;

            this.dialogState = dialogState;
            this.autoStart = autoStart;
        }

        /// <summary>
        /// Reports to the quest view model that the interaction on questInProgress is over before
        /// it hands control to the global update state.
        /// </summary>
        void SwitchToGlobalUpdateState()
        {
            viewModel.quests.DispatchOnQuestInteractionIsFinished(questInProgress);
            nextState = new QuestGlobalUpdateState();
            isDone = true;
            OnDone.Dispatch();
        }

        /// <summary>
        /// The event state is built from questInProgress, not from a parameter. It is reached when
        /// the quest becomes Active.
        /// </summary>
        void SwitchToEventState()
        {
            
            nextState = new QuestEventPlayingState(questInProgress);
            isDone = true;
            OnDone.Dispatch();
        }
        
        void SwitchToClickUIState(QuestModel quest)
        {
            nextState = new QuestClickUIState(quest);
            isDone = true;
            OnDone.Dispatch();
        }
        
        void SwitchToBuyFurnitureState(QuestModel quest)
        {
            nextState = new QuestBuyFurnitureState(quest, viewModel);
            isDone = true;
            OnDone.Dispatch();
        }

        /// <summary>
        /// Collects the quest and applies the pending resource transactions. If the popup passed as
        /// sender is an IVisualEffectsSender, CollectWithoutDropItem is used instead of Collect.
        /// Quests with an AcquireResources goal are collected only while they are not already
        /// Collected, so a second call does nothing. Other goal types are collected on every call,
        /// and Story quests with a Pins goal then run UpdateAutoCalls.
        /// </summary>
        private void CollectQuest(QuestModel quest, IList<GameResource> pendingResources = null, IPopUpView sender = null)
        {
            if (quest.config.goalType != QuestGoalType.AcquireResources)
            {
                if (sender is IVisualEffectsSender)
                {
                    quest.CollectWithoutDropItem(pendingResources);
                }
                else
                {
                    quest.Collect(pendingResources);
                }
                if (quest.config.goalType == QuestGoalType.Pins && quest.config.type == QuestTypeEnum.Story)
                {
                    UpdateAutoCalls();
                }
            }
            else 
            {
                if (quest.State != QuestStateEnum.Collected)
                {
                    if (sender is IVisualEffectsSender)
                    {
                        quest.CollectWithoutDropItem(pendingResources);
                    }
                    else
                    {
                        quest.Collect(pendingResources);
                    }
                }
            }
        }

        public bool IsDone
        {
            get
            {
                return isDone;
            }
        }

        public IGameLifecycleState NextState
        {
            get
            {
                return nextState;
            }
        }

        /// <summary>
        /// Undoes the two subscriptions made in OnStart. Once questInProgress is null, later calls
        /// to GetDialogPosition return an empty position and no longer look up the quest.
        /// </summary>
        public void Uninit()
        {
            viewModel.OnLocationSceneLoadedAndProcessed -= HandleSceneLoaded;
            eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
            questInProgress = null;
            questInteractionInProgress = false;
        }

        /// <summary>
        /// Without a QuestsObjectsView the method only logs an error. No listener is added and
        /// nothing switches state.
        /// </summary>
        public void OnStart()
        {
            
            var questsObjectsView = viewModel.QuestsObjectsView;
            if (questsObjectsView != null)
            {
                questsObjectsTranform = questsObjectsView.transform;
                eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
                // The conversation manager is told which scene is loaded before any conversation
                // can start from TryToSelectQuestToShowConversation.
                conversationManager.HandleSceneLoaded(viewModel.CurrentSceneConfig.SceneName);

                TryToSelectQuestToShowConversation();

                if (!IsDone) //cause sometimes it may happen that TryToSelectQuestToShowConversation is get immediate complete
                {
                    viewModel.OnLocationSceneLoadedAndProcessed += HandleSceneLoaded;
                }
            }
            else
            {
                logger.LogError("QuestsObjectsView is not found: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, null);
            }
        }

        /// <summary>
        /// Sends the state to its entry flow. Arrival and PhoneArrival take the same path, because
        /// the phone-specific steps depend on the isPhone flag and not on this value. None ends the
        /// state only when no quest is given. With a quest, it waits for events. Any other value
        /// throws.
        /// </summary>
        private void TryToSelectQuestToShowConversation()
        {
            switch(dialogState)
            {
                case QuestDialogState.Finished:
                {
                    // Without playFinishedConversation, the end conversation is skipped and the
                    // reward or collect flow starts at once.
                    if (!playFinishedConversation)
                    {
                        TryToShowFinishedView(questInProgress);
                    }
                    else
                    {
                        CoroutineExecutor.StartCoroutine(HandleQuestFinished(questInProgress));
                    }
                }
                break;
                case QuestDialogState.AcceptedWithEvent:
                {
                    // When the quest event is already done, the quest is finished. The Finished
                    // state change is then handled in QuestModelEventHandler, which calls
                    // TryToShowFinishedView.
                    if (questInProgress.IsQuestEventCompleted)
                    {
                        questInProgress.Finish();
                    }
                    else
                    {
                        ShowQuestActiveWindow(questInProgress);
                    }
                }
                break;
                case QuestDialogState.Arrival:
                {
                    StartQuestInteractionRoutine(questInProgress);
                }
                break;
                case QuestDialogState.PhoneArrival:
                {
                    StartQuestInteractionRoutine(questInProgress);
                }
                break;
                case QuestDialogState.None:
                {
                    if (questInProgress == null)
                    {
                        // Go to default state without quests
                        this.SwitchToGlobalUpdateState();
                    }
                }
                break;
                default:
                    throw new Exception("QuestDialogState not supported " + dialogState);
            }
        }

        /// <summary>
        /// Throws if an interaction is already running. If the scene is not yet loaded and
        /// processed, it returns without starting anything. HandleSceneLoaded then either loads
        /// characters for a current dialog or switches to the global update state, and it does not
        /// restart the interaction. The view model's interaction flag is set before the coroutine
        /// starts.
        /// </summary>
        private void StartQuestInteractionRoutine(QuestModel quest)
        {
            if (questInteractionInProgress)
            {
                throw new Exception("Can not start new quest interaction as curent one is in progress");
            }

            if (!viewModel.IsSceneLoadedAndProcessed)
            {
                return;
            }
            viewModel.quests.SetQuestInteractionInProgress(true);
            CoroutineExecutor.StartCoroutine(StartQuestInteraction(quest));
        }

        /// <summary>
        /// Deactivates the spawned character objects of every other quest in questsView and
        /// reactivates those of the given quest. The given quest must have an entry in questsView.
        /// </summary>
        void HideNonRelatedCharacters(QuestModel quest) // hide characters which does not belong to current quest
        {
            foreach (var questInCurScene in viewModel.quests.questsView)
            {
                if (questInCurScene.Key != quest)
                {
                    var spawnedCharicters = questInCurScene.Value.spawnedCharactersToView;
                    foreach (var spwnChar in spawnedCharicters)
                    {
                        spwnChar.Value.gameObject.SetActive(false);
                    }
                }
            }

            var objectsForQuest = viewModel.quests.questsView[quest].spawnedCharactersToView;
            objectsForQuest.ForEach(x =>
                {
                    x.Value.gameObject.SetActive(true);
                }
            );
        }

        /// <summary>
        /// Coroutine for the whole interaction of one quest. An Available quest moves its
        /// characters, plays the call-to-action conversation at vo.dialogIndex, then accepts or
        /// finishes according to the conversation result. An Accepted quest moves its characters,
        /// plays the arrival conversation, then acts on the goal type: it finishes, shows the
        /// active window, or switches to the click UI, furniture or global update state. A quest in
        /// any other state only clears the flags.
        /// </summary>
        IEnumerator StartQuestInteraction(QuestModel quest, Dialog startDialog = null)
        {
            if(quest == null)
            {
                yield break;
            }
            questInteractionInProgress = true;

            // Outside the phone flow, other quests' characters are hidden only when this quest has
            // a conversation to play.
            if (!isPhone)
            {
                var convo = quest.GetConversation(checkpoints, resUtils, gameConfig);

                if (convo != null)
                {
                    var hideBehaviour = new HideAllCharactersExceptForThisQuestBehaviour(quest); // hide characters which does not belong to current quest
                    hideBehaviour.Inject();
                    hideBehaviour.Execute();
                }
              }

            if (quest.State == QuestStateEnum.Available)
            {
                if (!isPhone)
                {
                    // The character cache is cleaned before positions are updated, so stale
                    // entries are not moved.
                    viewModel.quests.cachedCharacters.RunCleanup();

                    // The last argument is the inverse of the autoStart field, so an auto-started
                    // quest passes false to CharacterView.MoveCharacter.
                    var routine = UpdateCharacterPositions(quest, viewModel.quests.cachedCharacters, 
                        questsObjectsTranform, viewModel.CurrentSceneConfig.SceneName, !autoStart);

                    yield return CoroutineExecutor.StartCoroutine(routine).coroutine;
                }

                {
                    // The conversation set is chosen by the quest's saved dialogIndex. Only its
                    // callToAction is used here.
                    var conversations = quest.config.GetConversations()[quest.vo.dialogIndex];
                    if (conversations.callToAction != null)
                    {
                        // The current scene name is saved as the quest's last scene before any
                        // call or conversation begins.
                        SaveLastQuestsLastScene();

                        // A phone call-to-action first rings and waits until the player stops the
                        // ringing. Any other kind waits until a conversation already on screen has
                        // closed.
                        if(conversations.callToAction.type == ConversationTypeEnum.Phone)
                        {
                            yield return CoroutineExecutor.StartCoroutine(CheckForPhoneConversation(quest, conversations.callToAction)).coroutine;
                        }
                        else
                        {
                            while (viewModel.quests.ConversationShown)
                            {
                                yield return null;
                            }
                        }

                        ShowConversation(quest, conversations.callToAction, startDialog);

                        while (viewModel.quests.ConversationShown)
                        {
                            yield return null;
                        }

                        // The conversation manager's flags are read after the conversation closes,
                        // and accepted is checked before finished. The quest is accepted only if
                        // it is still Available, since its state may have changed during the
                        // conversation. The pending resource transactions are taken and reset in
                        // the same call.
                        if (conversationManager.accepted)
                        {
                            questInteractionInProgress = false;

                            if (quest.State == QuestStateEnum.Available)
                            {
                                quest.Accept(resUtils.GetAndResetPendingTransactions());
                            }

                            yield break;
                        }

                        if (conversationManager.finished)
                        {
                            questInteractionInProgress = false;

                            quest.Finish();

                            yield break;
                        }

                        // Covers a repeatable quest whose accepted state is in this scene and that
                        // has a quest event. It finishes if the event is done and otherwise shows
                        // the active window. Every other case falls through to the flag reset at
                        // the end.
                        if (quest.config.type == QuestTypeEnum.Repeatable 
                            && quest.config.GetQuestStateSceneName(QuestStateEnum.Accepted) == viewModel.CurrentSceneConfig.SceneName && quest.config.hasQuestEvent())
                        {
                            if (quest.IsQuestEventCompleted)
                            {
                                quest.Finish();
                            }
                            else
                            {
                                this.ShowQuestActiveWindow(quest);
                            }
                        }
                    }
                    else
                    {
                        // With no call-to-action, the quest is accepted immediately and no
                        // conversation is shown. No pending transactions are passed.
                        questInteractionInProgress = false;
                        quest.Accept();
                        yield break;
                    }
                }
            }
            else if (quest.State == QuestStateEnum.Accepted)
            {
                if (!isPhone)
                {
                    viewModel.quests.cachedCharacters.RunCleanup();
                    var routine = UpdateCharacterPositions(quest, viewModel.quests.cachedCharacters,
                        questsObjectsTranform, viewModel.CurrentSceneConfig.SceneName, !autoStart);
                    yield return CoroutineExecutor.StartCoroutine(routine).coroutine;
                }
                {
                    // The arrival conversation may be null. In that case the goal-type handling
                    // below runs at once, without a conversation.
                    var arrivalConversation = quest.GetArrivalConversation();
                    if (arrivalConversation != null)
                    {
                        SaveLastQuestsLastScene();

                        if(arrivalConversation.type == ConversationTypeEnum.Phone)
                        {
                            yield return CoroutineExecutor.StartCoroutine(CheckForPhoneConversation(quest, arrivalConversation)).coroutine;
                        }
                        else
                        {
                            while (viewModel.quests.ConversationShown)
                            {
                                yield return null;
                            }
                        }

                        ShowConversation(quest, arrivalConversation, startDialog);

                        while (viewModel.quests.ConversationShown)
                        {
                            yield return null;
                        }
                    }
                    // While the conversation was open, a QuestModelEvent may already have switched
                    // state. Continuing would then start a second transition.
                    if (isDone)
                    {
                        yield break;
                    }
                    // A Pins goal finishes the quest unless it has a quest event that is not yet
                    // completed, in which case the active window is shown instead.
                    if (quest.config.goalType == QuestGoalType.Pins)
                    {
                        questInteractionInProgress = false;
                        
                        if (quest.config.hasQuestEvent())
                        {
                            if (quest.IsQuestEventCompleted)
                            {
                                quest.Finish();
                            }
                            else
                            {
                                this.ShowQuestActiveWindow(quest);
                            }
                        }
                        else
                        {
                            quest.Finish();
                        }

                        yield break;
                    }
                    else if (quest.config.goalType == QuestGoalType.ClickUI)
                    {
                        questInteractionInProgress = false;
                        // Unlike the other branches, the view model's interaction flag is also
                        // cleared here, before handing over to the click UI state.
                        viewModel.quests.SetQuestInteractionInProgress(false);
                        SwitchToClickUIState(quest);
                        yield break;
                    }
                    else if (quest.config.goalType == QuestGoalType.FurnitureItemPurchase)
                    {
                        questInteractionInProgress = false;
                        SwitchToBuyFurnitureState(quest);
                        yield break;
                    }
                    else if (quest.config.goalType == QuestGoalType.AcquireResources)
                    {
                        questInteractionInProgress = false;
                        
                        // The command is built only to read CanExecute and is never executed. If
                        // it cannot execute, the interaction ends and the quest stays Accepted.
                        FinishQuestCommand fQuestCommand = new FinishQuestCommand(quest);
                        fQuestCommand.Inject();
                        var canExecute = fQuestCommand.CanExecute;
                        
                        if (canExecute)
                        {
                            quest.Finish();
                        }

                        yield break;
                    }
                    else
                    {
                        questInteractionInProgress = false;
                        SwitchToGlobalUpdateState();
                        yield break;
                    }
                }
            }
            // Reached when the quest is neither Available nor Accepted, and also by the Available
            // paths that neither accepted nor finished the quest.
            questInteractionInProgress = false;
            this.viewModel.quests.SetQuestInteractionInProgress(false);
        }

        /// <summary>
        /// Moves cached characters for the scene objects whose state equals the quest's current
        /// state and whose location is the current scene. Null entries are skipped, and so are
        /// characters with a location transition. The moves run one after another, because each
        /// MoveCharacter coroutine is awaited before the next starts. A character that is not in
        /// the cache, or that has no CharacterView, is left where it is.
        /// </summary>
        IEnumerator UpdateCharacterPositions(QuestModel quest, QuestCharactersCache characterCache, Transform parent, string curSceneName, bool autoStart)
        {
            var questSceneObjects = quest.config.GetQuestSceneObjects();
            foreach (var questSceneObject in questSceneObjects)
            {
                if (quest.State != questSceneObject.state || questSceneObject.location == null || curSceneName != questSceneObject.location.SceneName)
                {
                    continue;
                }
                else
                {
                    foreach (var character in questSceneObject.questCharacters)
                    {
                        if (character == null || character.character == null)
                        {
                            continue;
                        }
                        if (character.LocationTransition != null && character.LocationTransition.location != null) //transition, should be handled by transition mechanic
                        {
                            continue;
                        }
                        GameObject characterGameObject = null;
                        
                        if (characterCache.TryToGetCharacter(character.character, quest, out characterGameObject))
                        {
                            var characterView = characterGameObject.GetComponent<CharacterView>();

                            if (characterView != null)
                            {
                                var coroutine = characterView.MoveCharacter(character, parent, autoStart);

                                yield return CoroutineExecutor.StartCoroutine(coroutine).coroutine;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls every half second until no popup is active. It then fades out the conversation's
        /// characters, records the ringing quest and rings. It waits each frame until
        /// PhoneIsRinging turns false, then waits again for popups opened in the meantime.
        /// </summary>
        public IEnumerator CheckForPhoneConversation(QuestModel quest, Conversation conversation)
        {
            while (popUpManager.PopupActive)
            {
                yield return new WaitForSeconds(.5f);
            }

            FadeOutCharacter(quest, conversation);

            viewModel.quests.RingingQuest = quest;
            conversationManager.Ring(conversation);

            while (viewModel.quests.PhoneIsRinging)
            {
                yield return null;
            }

            while (popUpManager.PopupActive)
            {
                yield return new WaitForSeconds(.5f);
            }
        }

        private void FadeOutCharacter(QuestModel quest, Conversation conversation)
        {
            var characters = GetCharacters(conversation);

            foreach (var character in characters)
            {
                FadeOutCharacterAndDestroyIfQuestsForTheCharacterAreCollectedInCurrentScene(character);
            }
        }

        /// <summary>
        /// Does nothing if the character is not in the cache. If quests use the character, those
        /// that are not Collected and whose location for their current state is this scene still
        /// need it, so the object only fades out. When none remain, the character is removed from
        /// the cache. When the cache has no quest list for the character, the object only fades.
        /// </summary>
        public void FadeOutCharacterAndDestroyIfQuestsForTheCharacterAreCollectedInCurrentScene(CharacterConfig character)
        {
            var characterObject = viewModel.quests.cachedCharacters.GetCharacterObject(character);
            if (characterObject != null)
            {
                var characterQuests = viewModel.quests.cachedCharacters.GetQuestsUsingCharacter(character);
                if (characterQuests != null)
                {
                    // Check that there is usable quests left in scene. If not destroy the object. 
                    var questsLeft = characterQuests.FindAll(x => x.State != QuestStateEnum.Collected  && viewModel.currentSceneConfig == x.GetQuestStateLocation(x.State)).ToArray();
                    if (questsLeft.Length > 0)
                    {
                        dialogVisualUtility.FadeCharacter(characterObject, false, CharacterView.FadeTime);
                    }
                    else
                    {
                        viewModel.quests.cachedCharacters.RemoveCharacterFromCache(character);
                    }
                }
                else
                {
                    dialogVisualUtility.FadeCharacter(characterObject, false, CharacterView.FadeTime);
                }
            }
        }

        /// <summary>
        /// Lists each non-player speaker once, in order of first appearance. Dialogs spoken by A,
        /// the player, B and A again give [A, B].
        /// </summary>
        CharacterConfig[] GetCharacters(Conversation conversation)
        {
            var characters = new List<CharacterConfig>();

            var charactersUsedInConversation = conversation.dialogs.FindAll(x => x.character != null && x.character.isPlayer == false);
            charactersUsedInConversation.ForEach(x =>
            {
                if (characters.Contains(x.character) == false) characters.Add(x.character);
            });

            return characters.ToArray();
        }

        /// <summary>
        /// When the window calls back, this state ends and hands over to the global update state.
        /// </summary>
        private void ShowQuestActiveWindow(QuestModel quest)
        {
            showQuestActiveWindow.ShowQuestActiveWindow(quest, this.ActivateQuestCallbackHandler);
        }

        private void ActivateQuestCallbackHandler()
        {
            SwitchToGlobalUpdateState();
        }

        /// <summary>
        /// Only the first condition in the list is shown: its amount and its resource sprite go
        /// into the unlock popup, together with the localization keys for title and message.
        /// </summary>
        private void ShowQuestLockedWindow(IList<QuestConditionGameResource> quest)
        {
            var conditionGameResource = quest.First();
            var locationsRequirementsPopup = popUpManager.Show<LocationUnlockRequirementsPopup>();
            string titleText = "repeatablequest.locked.title";
            string text = "repeatablequest.locked.message";
            locationsRequirementsPopup.SetData(null, titleText, null, conditionGameResource.amount.ToString(), conditionGameResource.resource.sprite, text);
        }

        private void ShowConversation(QuestModel quest, Conversation conversation, Dialog startDialog)
        {
            // For phone conversations, the timer dialog button found in the scene is asked to fix
            // its position before the conversation starts. If no such view exists, this step is
            // skipped.
            if (conversation.type == ConversationTypeEnum.Phone)
            {
                var postionView = UnityEngine.Object.FindObjectOfType<DialogButtonWithTimerView>();
                if (postionView != null)
                    postionView.FixPosition();
            }

            // A given startDialog is forced as the starting point. Without one, the conversation
            // starts at its root dialog and forceDialog is false.
            bool forceDialog = startDialog != null;
            if (!forceDialog) startDialog = conversation.GetRootDialog();

            bool showDialogResources = quest.ShowDialogResources();
            conversationManager.StartConversation(conversation, startDialog, forceDialog, quest.config.detailedTrackingConversations, showDialogResources, this.CheckForResourceEventHandler, this.SetDialogPositionHandler);
        }

        /// <summary>
        /// Called by the conversation manager for each dialog. When the quest's view already
        /// exists, positioning continues at once. Otherwise the quest's characters are loaded
        /// first, and positioning continues later from a coroutine.
        /// </summary>
        private void SetDialogPositionHandler(Dialog dialog, bool transition, bool sceneChanged)
        {
            var dialogPosition = GetDialogPosition(dialog);
            if (dialogPosition == null)
            {
                CoroutineExecutor.StartCoroutine(SetDialogPositionHandlerWithLoad(dialog, transition, sceneChanged));
            }
            else
            {
                conversationManager.ContinueSetDialogPosition(dialogPosition, dialog, transition, sceneChanged);
            }
        }

        /// <summary>
        /// A second attempt after LoadCharactersRoutine has spawned the quest view. If the position
        /// is still missing, it throws with the quest's name and state.
        /// </summary>
        private IEnumerator SetDialogPositionHandlerWithLoad(Dialog dialog, bool transition, bool sceneChanged)
        {
            yield return CoroutineExecutor.StartCoroutine(LoadCharactersRoutine()).coroutine;
            var dialogPosition = GetDialogPosition(dialog);
            if (dialogPosition == null)
            {
                throw new Exception($"Can not get quest view when searching for {questInProgress.config.name} State: {questInProgress.State}");
            }

            conversationManager.ContinueSetDialogPosition(dialogPosition, dialog, transition, sceneChanged);
        }


        /// <returns>
        /// if result is null that mean that more objects needs to be loaded</returns>
        private DialogPosition GetDialogPosition(Dialog dialog)
        {
            // With no quest in progress, an empty DialogPosition is returned with a warning
            // instead of null. This stops callers from starting LoadCharactersRoutine, which needs
            // questInProgress. The parent is null when there is no QuestsObjectsView.
            DialogPosition dialogPosition = null;
            if (questInProgress == null)
            {
                logger.LogWarning("Error QuestDialogPlayingState in GetDialogPositionHandler: questInProgress is null", null);
                dialogPosition = new DialogPosition();
            }
            else
            {
                var questObjectView = viewModel.QuestsObjectsView;
                var questsParentTransform = questObjectView == null ? null : questObjectView.transform;
                if (viewModel.quests.questsView.TryGetValue(questInProgress, out var objectsForQuest))
                {
                    dialogPosition = objectsForQuest.GetDialogPosition(dialog, characters, viewModel.PokerScene);
                    dialogPosition.parent = questsParentTransform;
                }
                else
                {
                    return null;
                }
            }

            return dialogPosition;
        }

        /// <summary>
        /// The conversation continues only when the check reports that no resources are needed.
        /// Otherwise this handler leaves the conversation paused.
        /// </summary>
        private void CheckForResourceEventHandler(DialogBase dialog, GameResource[] gameResources, bool showDialogResources)
        {
            CoroutineExecutor.StartCoroutine(dialogVisualUtility.CheckForResourceCoroutine(gameResources, resourcesNeeded =>
            {
                if (!resourcesNeeded) conversationManager.ContinueConversation(dialog, showDialogResources);
            }));
        }

        private void SaveLastQuestsLastScene()
        {
            commandExecutor.Execute(new QuestSetLastSceneCommand(viewModel.CurrentSceneConfig.sceneName));
        }

        /// <summary>
        /// Plays the quest's end conversation, if it has one, before the reward flow. A phone
        /// conversation rings, then is shown and awaited. Any other kind is played only when the
        /// quest is in its finished scene, after any open conversation closes. In any other scene,
        /// neither the end conversation nor the finished view is shown here.
        /// </summary>
        IEnumerator HandleQuestFinished(QuestModel quest)
        {
            var endQuestConversation = quest.GetEndEventConversation(checkpoints, resUtils, gameConfig);
            if (endQuestConversation != null)
            {
                // Any conversation still held by the manager is reset and hidden before the end
                // conversation starts.
                conversationManager.ResetAndHide();
                if (endQuestConversation.type == ConversationTypeEnum.Phone)
                {
                    yield return CoroutineExecutor.StartCoroutine(CheckForPhoneConversation(quest, endQuestConversation)).coroutine;
                    ShowConversation(quest, endQuestConversation, null);
                    while (viewModel.quests.ConversationShown)
                    {
                        yield return null;
                    }
                    TryToShowFinishedView(quest);
                }
                else if (quest.IsInFinishedScene(viewModel.CurrentSceneConfig.SceneName))
                {
                    while (viewModel.quests.ConversationShown)
                    {
                        yield return null;
                    }

                    ShowConversation(quest, quest.GetEndEventConversation(checkpoints, resUtils, gameConfig), null);
                    while (viewModel.quests.ConversationShown)
                    {
                        yield return null;
                    }
                     TryToShowFinishedView(quest);
                }
            }
            else
            {
                TryToShowFinishedView(quest);
            }
        }

        /// <summary>
        /// Shows the reward popup that matches the quest's configuration, and otherwise collects
        /// the quest at once. An AcquireResources quest returns early while the player lacks any of
        /// its resource goals. For a repeatable quest in progress, only the attached character's
        /// reference to it is dropped. Otherwise all cache references are dropped once the quest is
        /// complete.
        /// </summary>
        public void TryToShowFinishedView(QuestModel quest)
        {
            var completedQuest = quest;
            if (quest.config.goalType == QuestGoalType.AcquireResources && !resUtils.PlayerHasAllResourceGoals(quest))
            {
                return;
            }
            var questIsComplete = quest.IsQuestComplete(checkpoints, resUtils, gameConfig);

            if (questInProgress != null && questInProgress.config.type == QuestTypeEnum.Repeatable)
            {
                var charRepeatableQuestAttachedId = questInProgress.vo.characterAttachedId;
                if (charRepeatableQuestAttachedId != null)
                {
                    CharacterConfig characterConfigQuestAttached = characters.GetCharacterConfig(charRepeatableQuestAttachedId);
                    viewModel.quests.cachedCharacters.RemoveReference(characterConfigQuestAttached, questInProgress);
                }
            }
            else if (questIsComplete)
            {
                viewModel.quests.cachedCharacters.RemoveAllReferences(quest);
            }

            if (quest.config.hasReward)
            {
                var questCompletePopupType = quest.config.questCompletedRewardPopUp;
                switch (questCompletePopupType)
                {
                    case QuestCompletedRewardWindowType.Small:
                        {
                            var questCompletedAltPopup = popUpManager.Show<IQuestCompletedAltPopup>();
                            questCompletedAltPopup.SetData(localization.Get(quest.config.title));
                            questCompletedAltPopup.CloseClickAction = () => { this.QuestCollectPopupClosed(completedQuest, questCompletedAltPopup); };
                            break;
                        }
                    case QuestCompletedRewardWindowType.Big:
                        {
                            // Rewards depend on completion and progress, so a failed quest can
                            // still show partial rewards. For coop quests, they are replaced by
                            // the player's bonus rewards.
                            var questProgress = quest.Progress;
                            bool questComplete = quest.IsQuestComplete(checkpoints, resUtils, gameConfig);
                            CharacterConfig attachedCharacter = quest.GetAttachedCharacter(characters);
                            GameResourceTransaction[] rewards = quest.config.GetRewards(questComplete, questProgress, allGameResources,
                                gameConfig, resUtils, rewardUtils, resModel, random, attachedCharacter);
                            
                            string bonusText = string.Empty;
                            if (quest.config.isCoop)
                            {
                                var bonusRewardModel = new QuestBonusRewardModel(rewards, quest.config, gameConfig.coopQuests);
                                rewards = bonusRewardModel.GetPlayerBonusRewards();
                                var bonusRewardViewModel = new QuestBonusRewardViewModel(bonusRewardModel);
                                bonusText = bonusRewardViewModel.GetPlayerBonus();
                            }
                            
                            var title = localization.Get(quest.config.title);
                            var waitTime = quest.config.failedWaitTime;
                            var waitTimeText = TimeUtilities.GetTimeFormat(waitTime);
                            // A failed quest with a wait time shows the retry delay. With a wait
                            // time of 0 the message is " Quest Failed". A complete quest always
                            // shows " Quest Completed".
                            var failedWaitMessage = waitTime != 0 ? $" You can try again in {waitTimeText}" : " Quest Failed";
                            var message = questIsComplete ? " Quest Completed" : failedWaitMessage;

                            bool showProgress = quest.config.hasQuestEvent() && !quest.config.notShowQuestProgressBar;
                            IQuestCompletedPopup questCompletedView;
                            // The failed popup is used through the same IQuestCompletedPopup
                            // interface, so the same data and close handling apply.
                            if (questIsComplete)
                            {
                                questCompletedView = popUpManager.Show<IQuestCompletedPopup>();
                            }
                            else
                            {
                                questCompletedView = popUpManager.Show<IQuestFailedPopup>();
                            }

                            CharacterData[] characterData = quest.config.affiliatedCharacter != null
        ? new CharacterData[] { new CharacterData { character = quest.config.affiliatedCharacter } }
        : null;
                            
                            questCompletedView.SetData(
                                new QuestCompletedPopupData
                                {
                                    characters = characterData,
                                    showProgress = showProgress,
                                    title = title,
                                    message = message,
                                    progress = questProgress,
                                    rewards = rewards,
                                    questCompleted = questIsComplete,
                                    grindQuest = quest.config.type == QuestTypeEnum.Grind,
                                    coopQuest = quest.config.isCoop,
                                    playerBonus = bonusText,
                                    questConfig = quest.config
                                }
                            );

                            questCompletedView.CloseClickAction = () => { this.QuestCollectPopupClosed(quest, questCompletedView); }; ;
                            break;
                        }
                    case QuestCompletedRewardWindowType.StandardPopup:
                    {
                        // The custom popup is shown only when one is configured and the quest
                        // allows it after completion. In that case, collection waits until that
                        // popup is closed.
                        if (quest.config.customPopUp != null && quest.ShowPopupAfterQuestComplete)
                        {
                            CoroutineExecutor.StartCoroutine(ShowQuestCompletedRewardWindow(completedQuest));
                        }
                        else
                        {
                            CollectQuest(quest, resUtils.GetAndResetPendingTransactions());
                        }

                        break;
                    }
                    default:
                        CollectQuest(quest, resUtils.GetAndResetPendingTransactions());
                        break;
                }
            }
            else
            {
                CollectQuest(quest, resUtils.GetAndResetPendingTransactions());
            }
        }

        /// <summary>
        /// Runs when a reward popup closes. A custom popup follows only when the config asks for
        /// it, and only if the completion level is at least 1 or the quest may fail and still
        /// complete. With a level of 0.5 and canFailAndComplete false, the quest is collected
        /// straight away. The closing view is passed on to CollectQuest, which uses it to choose
        /// the collect call.
        /// </summary>
        private void QuestCollectPopupClosed(QuestModel quest, IPopUpView view)
        {
            if (quest.config.popupAfterCollectPopup && quest.config.customPopUp != null)
            {
                var completionLevel = quest.GetQuestCompletionLevel(gameConfig);
                if (completionLevel >= 1 || quest.config.canFailAndComplete)
                {
                    CoroutineExecutor.StartCoroutine(ShowQuestCompletedRewardWindow(quest, view));
                }
                else
                {
                    CollectQuest(quest, resUtils.GetAndResetPendingTransactions(), view);
                }
            }
            else
            {
                CollectQuest(quest, resUtils.GetAndResetPendingTransactions(), view);
            }
        }

        /// <summary>
        /// Polls once per second until no other popup is active. It then shows the configured popup
        /// with its optional values and collects the quest when that popup closes. The view is null
        /// when this is reached from the StandardPopup path.
        /// </summary>
        IEnumerator ShowQuestCompletedRewardWindow(QuestModel quest, IPopUpView view = null)
        {
            while (popUpManager.PopupActive)
            {
                yield return new WaitForSeconds(1);
            }

            var popUpDialog = popUpManager.Show(quest.config.customPopUp);
            var dialogOptions = quest.config.customPopUpValues;
            if (dialogOptions != null)
            {
                popUpDialog.SetProperties(dialogOptions);
            }

            popUpDialog.CloseClickAction = () =>
            {
                {
                    CollectQuest(quest, resUtils.GetAndResetPendingTransactions(), view);
                }
            };
        }

        /// <summary>
        /// Only changes to questInProgress are handled, and each handled state leads to exactly one
        /// follow-up. Collected and Finished clear the active quest. Active sets it and switches to
        /// the event state. Failed and Accepted return to global update. Any other state, such as
        /// Available, throws.
        /// </summary>
        private void QuestModelEventHandler(QuestModelEvent e)
        {
            var quest = e.quest;
            if (quest == questInProgress)
            {
                if (quest.State == QuestStateEnum.Collected) 
                {
                    if (quest.config.goalType == QuestGoalType.FurnitureItemPurchase)
                    {
                        // A collected furniture purchase quest puts the scene back into normal
                        // mode before the state switch.
                        sceneManager.CurrentSceneMode = SceneMode.Normal;
                    }
                    episodeManager.HandleQuestCollected(quest);
                    SwitchToGlobalUpdateState();
                    viewModel.quests.ActiveQuest = null;
                }
                else if (quest.State == QuestStateEnum.Finished)
                {
                    viewModel.quests.ActiveQuest = null;
                    TryToShowFinishedView(quest);
                }
                else if (quest.State == QuestStateEnum.Failed)
                {
                    SwitchToGlobalUpdateState();
                }
                else if (quest.State == QuestStateEnum.Active)
                {
                    viewModel.quests.ActiveQuest = quest;
                    SwitchToEventState();
                }
                else if (quest.State == QuestStateEnum.Accepted)
                {
                    SwitchToGlobalUpdateState();
                }
                else
                {
                    throw new Exception($"Quest State change to {quest.State} can not be processed in {GetType().Name}");
                }
            }
        }

        /// <summary>
        /// True only if the gating quest exists and is Collected, no quest is active, no
        /// conversation is shown, and no grind quest is Available, Active or Accepted.
        /// </summary>
        private bool ShouldGrindQuestAutoCall(GlobalViewModel viewModel, IQuestsModel questsModel, QuestConfig questToActivateGeindQuestsConfig)
        {
            var questToActivateGeindQuests = questsModel.GetQuest(questToActivateGeindQuestsConfig);
            if (questToActivateGeindQuests != null &&
                questToActivateGeindQuests.State == QuestStateEnum.Collected &&
                viewModel.quests.ActiveQuest == null &&
                !viewModel.quests.ConversationShown)
            {
                var anyQuestActive =
                    questsModel.grindQuestModel.Quests.Contains(x =>
                        x.State == QuestStateEnum.Available ||
                        x.State == QuestStateEnum.Active ||
                        x.State == QuestStateEnum.Accepted);

                return !anyQuestActive;
            }

            return false;
        }

        /// <summary>
        /// When grind auto calls are allowed, characters used as relationship or affiliated
        /// characters by active quests count as busy. The remaining auto-call characters refresh
        /// the available grind quests through a command. Each free character's grind quest is kept
        /// if it exists, is not coop and may start a phone call in this scene. One of these is made
        /// available, and its character's call timestamp is saved.
        /// </summary>
        void UpdateAutoCalls()
        {
            bool shouldGrindQuestAutoCall = ShouldGrindQuestAutoCall(viewModel, questsModel, gameConfig.grindQuestConfig.questToActivateGeindQuests);
            if (shouldGrindQuestAutoCall)
            {
                var activableQuests = new List<QuestConfig>();

                var charactersToAutoCall = gameConfig.grindQuestConfig.charactersToAutoCall;

                var activatedQuestsModels = questUtils.GetAllActiveQuests();
                HashSet<CharacterConfig> busyCharacters = new HashSet<CharacterConfig>();
                foreach (var questModel in activatedQuestsModels)
                {
                    if (questModel.config.relationshipCharacter != null)
                    {
                        busyCharacters.Add(questModel.config.relationshipCharacter);
                    }

                    if (questModel.config.affiliatedCharacter != null)
                    {
                        busyCharacters.Add(questModel.config.affiliatedCharacter);
                    }
                }

                var freeCharactersToAutoCall =
                    charactersToAutoCall.FindAll(x => busyCharacters.Contains(x) == false).ToArray();

                var cmd = new UpdateAvailableGrindQuestsCommand(false, freeCharactersToAutoCall);
                commandExecutor.Execute(cmd);

                foreach (var character in freeCharactersToAutoCall)
                {
                    var qId = questsModel.grindQuestModel.GetGrindQuestIdByCharacterId(character.id);
                    var questConfig = questsConfig.GetQuestById(qId);
                    if (questConfig != null && !questConfig.isCoop && questConfig.CanStartQuestPhoneCallInScene(viewModel.CurrentSceneConfig.SceneName))
                    {
                        activableQuests.Add(questConfig);
                    }
                }

                if (activableQuests.Count > 0)
                {
                    //choose first with oldest timestamp
                    activableQuests.CustomOrderBy(x =>
                    {
                        // A character that has never been called has no entry and counts as
                        // timestamp 0.
                        int timestamp = 0;
                        return questsModel.grindQuestModel.lastTimeHousewifeCalled.TryGetValue(x.relationshipCharacter.id, out timestamp) ? timestamp : 0;
                    });
                    var questToActivate = activableQuests.First();
                    var activateQuestCmd = new MakeQuestAvailableCommand(questToActivate, questsModel.grindQuestModel);
                    commandExecutor.Execute(activateQuestCmd);

                    var saveTimestampCmd = new SaveTimestampForHousewifeCommand(questToActivate.relationshipCharacter);
                    commandExecutor.Execute(saveTimestampCmd);
                }
            }
        }

        /// <summary>
        /// The camera start position changes only when QuestAutoStartDisabled is set and the scene
        /// switch carries a camera X value.
        /// </summary>
        private void SetCameraPosition(GlobalViewModel viewModel, DefaultCharacterManager defaultCharacterManager,
            SceneSwitchParams e)
        {
            if (viewModel.quests.QuestAutoStartDisabled != null)
            {
                if (e.cameraX != null)
                {
                    cameraManager.UpdateCameraStartViewPosition(e.cameraX.Value);
                }
            }

        }

        /// <summary>
        /// After a scene load, quest views are cleared and the character cache is cleaned.
        /// Characters are reloaded only if a dialog is still current or the activate-quest window
        /// is open. Otherwise the state ends. The callback is passed to defaultCharacterManager and
        /// is not invoked here.
        /// </summary>
        private void HandleSceneLoaded(SceneSwitchParams para, Action cb)
        {
            SetCameraPosition(viewModel, defaultCharacterManager, para);
            defaultCharacterManager.AddDefaultCharacter();
            viewModel.quests.questsView.Clear();
            viewModel.quests.cachedCharacters.RunCleanup();

            if (conversationManager.currentDialog != null || viewModel.ActivateQuestWindowActive)
            {
                CoroutineExecutor.StartCoroutine(LoadCharactersRoutine());
            }
            else
            {
                SwitchToGlobalUpdateState();
            }
            defaultCharacterManager.HandleSceneLoaded(para, cb);
        }

        /// <summary>
        /// Re-reads the parent transforms from the newly loaded scene and waits until all required
        /// character bundles are preloaded. It then spawns the quest's objects for the current
        /// location and location transition, and registers the resulting view for questInProgress.
        /// It needs questInProgress to be set.
        /// </summary>
        IEnumerator LoadCharactersRoutine()
        {
            var questObjectView = viewModel.QuestsObjectsView;
            questsObjectsTranform = questObjectView == null ? null : questObjectView.transform;
            var taskPinsView = viewModel.TaskPinsView;
            var tasksPinsTransform = taskPinsView == null ? null : taskPinsView.transform;

            var requiredCharacters = questInProgress.GetRequiredCharacters();
            var bundleNames = requiredCharacters.Select(x => x.GetCharacterBundleName(resManager));
            var loadRequredCharacters = resManager.PreloadBundles(bundleNames);
            CoroutineItem loadCharacters = CoroutineExecutor.StartCoroutine(loadRequredCharacters);
            yield return loadCharacters.coroutine; // Always ensure all characters are preloaded.

            var currentLocation = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
            var locationTransition = conversationManager.locationTransition;
            var data = questVisualData.PrepareSceneObjects(this.questInProgress, this.characters, currentLocation, locationTransition, false, gameConfig, logger, questUtils);
            var questView = questVisualUtility.SpawnObjects(data, questsObjectsTranform, tasksPinsTransform);
            viewModel.quests.AddQuestView(this.questInProgress, questView);



            // After the view exists, the conversation manager is told about the new scene, and any
            // open dialog is refreshed before the transition window is hidden.
            conversationManager.HandleSceneLoaded(viewModel.CurrentSceneConfig.SceneName);

            if (conversationManager.currentDialog != null)
            {
                var showDialogResources = this.questInProgress.ShowDialogResources();
                conversationManager.RefreshCurrentDialog(showDialogResources);
            }

            viewModel.quests.TransitionWindowVisible = false;
        }

        /// <summary>
        /// No per-frame work is done, because this state is driven by coroutines and event
        /// callbacks.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Selects the entry path taken in TryToSelectQuestToShowConversation. None with no quest
        /// ends the state at once.
        /// </summary>
        public enum QuestDialogState
        {
            None = 0,
            Finished = 1,
            AcceptedWithEvent = 2,
            Arrival = 3,
            PhoneArrival = 4,
        }
    }
}
