/*
 * Runs a quest while its task pins are in play. OnStart hooks this state to the quest, the view
 * model and the event manager, centers the camera on the quest's pins and reveals the pending task
 * pins. It may also spawn a repeatable quest character. Pin switches, clue updates, task
 * completions and timer events then go to handlers that open or close pins, create bonus pins,
 * start event conversations or finish the quest. The state ends by setting nextState and isDone
 * and then dispatching OnDone: finishing leads to a dialog state, and a scene load or timer leads
 * to a global update state. Uninit removes the subscriptions made in OnStart and hides the pins
 * that still exist.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.UI;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Events;
using FenbeVex.Configs;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.SceneSystem;
using FenbeVex.LocationSystem;
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.DialogEngine;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Core.UI;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Patterns;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Game.QuestSystem.Utilities.Visual.Extensions;

namespace FenbeVex.QuestEngine.States
{
  /// <summary>
  /// Built around a single QuestModel. Its injected collaborators are used from OnStart on, so the
  /// constructor only stores the quest.
  /// </summary>
  public class QuestEventPlayingState : ISingleton, Injectable, IManager, IGameLifecycleState
  {
    [Inject] private IQuestsModel questsModel;
    [Inject] private IGameResourceModel resModel;
    [Inject] private LocationModel locationModel;
    [Inject] private LocationConfigCollection locationConfig;
    [Inject] private IResourceUtils resUtils;
    [Inject] private GlobalViewModel viewModel;
    [Inject] private UnityEngine.ILogger logger;
    [Inject] private IResourceManager resManager;
    [Inject] private ICharacterFactory characterFactory;
    [Inject] private ICharacterCollectionConfig characters;
    [Inject] private IQuestUtilities questUtils;
    [Inject] private DefaultCharacterManager defaultCharacterManager;
    [Inject] private IWidgetManager widgetManager;
    [Inject] private PopUpManager popUpManager;
    [Inject] private ICommandExecutor commandExecutor;
    [Inject] private IQuestVisualUtility questVisualUtility;
    [Inject] private IEventManager eventManager;
    [Inject] private ITimeProvider timeProvider;
    [Inject] private ConversationManager conversationManager;
    [Inject] private IDressUpHelper dressUpHelper;
    [Inject] private DialogVisualUtility dialogVisualUtility;
    [Inject] private ICameraManager cameraManager;

    public event Action OnDone;

    /// <summary>
    /// Set once the pin carrying the discovery item has been revealed. Nothing in this class resets
    /// it, so that pin is revealed at most once per state instance.
    /// </summary>
    private bool discoverItemFound = false;
    private QuestVisualModel questView;

    /// <summary>
    /// Read through IsDone and NextState by whoever drives the lifecycle. It is set together with
    /// nextState just before OnDone fires.
    /// </summary>
    private bool isDone = false;
    private IGameLifecycleState nextState = null;
    private QuestModel questInProgress;
    private QuestEventPlayingStateUtility questEventPlayingStateUtility;

    public QuestEventPlayingState(QuestModel quest)
    {
      questEventPlayingStateUtility = new QuestEventPlayingStateUtility();
      questInProgress = quest;
    }

    public void OnStart()
    {
      conversationManager.HandleSceneLoaded(viewModel.CurrentSceneConfig.SceneName);
      viewModel.OnLocationSceneLoadedAndProcessed += HandleSceneLoaded;
      // Expects the view for this quest to exist already; the pin subscriptions and spawning below
      // all work on it.
      questView = viewModel.quests.questsView[questInProgress];

      foreach (ITaskPinView taskPin in questView.taskPins)
      {
        taskPin.OnStateSwitched += OnTaskPinSwitched;
      }

      CenterCameraOnQuestEvent();

      eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
      eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);
      eventManager.AddListener<TimerEvent>(TimerEventHandler);
      questInProgress.OnSpawnTasks += OnSpawnTasksHandler;
      questInProgress.OnTaskComplete += OnTaskCompleteHandler;

      // Derives where the active block of tasks starts, e.g. taskIndex 5 and activeTasks 2 give 3.
      // If taskIndex is smaller than activeTasks, e.g. 1 and 2 with six tasks, it counts back from
      // the end instead and gives 4.
      int startIndex = questInProgress.vo.taskIndex - questInProgress.vo.activeTasks;
      // If you dont get the current Spawnindex
      if (startIndex < 0)
        startIndex = questInProgress.vo.tasksProgress.Length - questInProgress.vo.activeTasks;
      OnSpawnTasksHandler(startIndex, questInProgress.vo.activeTasks);

      // A character is spawned only when the quest has an attached character id and the scene
      // objects hold a repeatable-character placeholder. It runs as a coroutine, so the character
      // may appear after OnStart has returned.
      if (questInProgress.vo.characterAttachedId != null)
      {
        QuestSceneObjects[] currentQuestSceneObjects = questInProgress.GetQuestSceneObjects(true, viewModel.CurrentSceneConfig.SceneName);
        QuestsObjectsView questobjectsView = viewModel.QuestsObjectsView;
        Transform questsObjectsTransform = questobjectsView != null ? questobjectsView.transform : null;

        QuestCharacter questCharacter = currentQuestSceneObjects.GetRepeatableQuestCharacterPlaceholder();

        if (questCharacter != null)
        {
          ObjectTransform characterConfigTransform = questCharacter.GetCharacterTransform();
          IEnumerator spawnCharacter = questView.AddRepeatableQuestCharacter(questCharacter, viewModel.quests.cachedCharacters, characters, resManager, characterConfigTransform, questsObjectsTransform);
          CoroutineExecutor.StartCoroutine(spawnCharacter);
        }
      }

      if (questInProgress.config.characterAnimations != null)
      {
        // Sends one animation event for each configured entry, naming the character and the
        // animation.
        foreach (QuestCharacterAnimation ce in questInProgress.config.characterAnimations)
        {
          eventManager.Dispatch(new CharacterAnimationEvent
          {
            character = ce.character,
            anim = ce.animationName
          });
        }
      }

      // If a clue task of this quest already has its maximum progress, the quest is finished right away
      FinishTheQuestIfClueTaskHasMaximumProgress();

      viewModel.DispatchOnUpdateTutorial();
    }

    /// <summary>
    /// Finishes the quest if the task which holds the clue already has its maximum progress.
    /// </summary>
    private void FinishTheQuestIfClueTaskHasMaximumProgress()
    {
      // -1 means no pin holds the clue. The index is also checked against the saved progress
      // array, so a config with more pins than saved tasks is skipped instead of indexed.
      int pingInQuestContainingTheClue = questInProgress.config.GetPinIdWhichHasAClue();
      if (pingInQuestContainingTheClue != -1 && questInProgress.vo.tasksProgress != null && pingInQuestContainingTheClue < questInProgress.vo.tasksProgress.Length)
      {
        QuestVO.TaskProgress taskOfTheClue = questInProgress.vo.tasksProgress[pingInQuestContainingTheClue];
        if (taskOfTheClue != null && taskOfTheClue.currentProgress == taskOfTheClue.maxProgress)
        {
          questInProgress.Finish();
        }
      }
    }
    
    private void CenterCameraOnQuestEvent()
    {
      // Tweens the camera horizontally to the average pin x of the current scene's quest objects.
      float medianOfPinPosX = CalculateMedianOfPinPosX(questInProgress.GetQuestSceneObjects(true, viewModel.CurrentSceneConfig.SceneName));
      cameraManager.TweenCameraTo(medianOfPinPosX);
    }

    /// <summary>
    /// Despite the name, this returns the mean of the pinPosX values of the first scene object's
    /// pins, e.g. pins at 2, 4 and 9 give 15 / 3 = 5.
    /// </summary>
    private float CalculateMedianOfPinPosX(QuestSceneObjects[] currentQuestSceneObjects)
    {
      float minion = 0;
      foreach (QuestTaskPin taskPin in currentQuestSceneObjects.First().questTaskPins)
      {
        minion += taskPin.pinPosX;
      }

      float result = minion / currentQuestSceneObjects.First().questTaskPins.Count();
      return result;
    }

    /// <summary>
    /// nextState is assigned before isDone and OnDone, so anything reacting to OnDone already sees
    /// the dialog state through NextState.
    /// </summary>
    private void SwitchToDialogState(QuestDialogPlayingState.QuestDialogState questDialogState, QuestModel quest)
    {
      nextState = new QuestDialogPlayingState(quest, questDialogState, viewModel, true, false, false);
      isDone = true;
      OnDone.Dispatch();
    }

    private void SwitchToGlobalUpdateState()
    {
      nextState = new QuestGlobalUpdateState();
      isDone = true;
      OnDone.Dispatch();
    }

    public bool IsDone => isDone;
    public IGameLifecycleState NextState => nextState;

    /// <summary>
    /// Pins that are already destroyed are skipped entirely, both for hiding and for removing the
    /// handler.
    /// </summary>
    public void Uninit()
    {
      if (questView != null)
      {
        foreach (ITaskPinView taskPin in questView.taskPins)
        {
          if (!taskPin.IsDestroyed)
          {
            taskPin.State = TaskPinState.Hidden;
            taskPin.OnStateSwitched -= OnTaskPinSwitched;
          }
        }
      }

      questInProgress.OnSpawnTasks -= OnSpawnTasksHandler;
      questInProgress.OnTaskComplete -= OnTaskCompleteHandler;
      viewModel.OnLocationSceneLoadedAndProcessed -= HandleSceneLoaded;
      eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
      eventManager.RemoveListener<GameResourceEvent>(GameResourceEventHandler);
      eventManager.RemoveListener<TimerEvent>(TimerEventHandler);
    }

    /// <summary>
    /// Clears every cached quest view so they can be rebuilt for the new scene. It switches to the
    /// global update state before passing the callback on to the default character manager.
    /// </summary>
    private void HandleSceneLoaded(SceneSwitchParams para, Action cb)
    {
      defaultCharacterManager.AddDefaultCharacter();
      viewModel.quests.questsView.Clear();
      SwitchToGlobalUpdateState();
      defaultCharacterManager.HandleSceneLoaded(para, cb);
    }

    /// <summary>
    /// Polled every frame. An expired event timer and a completed quest event both finish the quest
    /// and move on to the finished dialog.
    /// </summary>
    public void Update()
    {
      if (questInProgress.IsEventTimerOver(timeProvider) || questInProgress.IsQuestEventCompleted)
      {
        questInProgress.Finish(null, false);
        SwitchToDialogState(QuestDialogPlayingState.QuestDialogState.Finished, questInProgress);
      }
    }

    /// <summary>
    /// Ignores events for other quests. Finished clears the active quest and moves to the finished
    /// dialog, Accepted is tolerated, and any other state throws.
    /// </summary>
    private void QuestModelEventHandler(QuestModelEvent e)
    {
      QuestModel model = e.quest;
      if (model == questInProgress)
      {
        if (model.State == QuestStateEnum.Finished)
        {
          viewModel.quests.ActiveQuest = null;
          SwitchToDialogState(QuestDialogPlayingState.QuestDialogState.Finished, model);
        }
        else if (model.State != QuestStateEnum.Accepted)
        {
          throw new Exception("Quest State change to " + model.State + " can not be processed in " + GetType().Name);
        }
      }
    }

    /// <summary>
    /// In bonus time (Progress 1), opening or closing any pin hides every pin. Otherwise, opening a
    /// pin closes all the other open ones, so at most one stays open. The bonus-pin check runs
    /// after either branch.
    /// </summary>
    private void OnTaskPinSwitched(TaskPinState state, ITaskPinView taskPin)
    {
      //if quest is complete (bonus time) then hide any open task pins
      if (questInProgress.Progress == 1)
      {
        questView.taskPins.ForEach(x =>
        {
          if (state.IsOpened() || state == TaskPinState.Closed)
          {
            x.State = TaskPinState.Hidden;
          }
        });
      }

      //close other open task pins if new task is opened
      else if (state.IsOpened())
      {
        questView.taskPins.ForEach(x =>
        {
          if (x != taskPin && x.State.IsOpened())
          {
            x.State = TaskPinState.Closed;
          }
        });
      }

      if (questEventPlayingStateUtility.CanCreateBonusPins(questInProgress, questView.taskBonusPins.Count))
      {
        CreateTaskBonusPins();
      }
    }

    /// <summary>
    /// Positions are collected in taskPins order, so bonus id i is placed on task pin i.
    /// </summary>
    private void CreateTaskBonusPins()
    {
      List<Vector3> taskPosistions = new List<Vector3>();
      foreach (ITaskPinView taskView in questView.taskPins)
      {
        taskPosistions.Add(taskView.transform.position);
      }

      Dictionary<int, Vector3> taskBonusIdsAndPositions = questEventPlayingStateUtility.GetTaskBonusIdsAndPositions(questInProgress, taskPosistions);
      foreach (KeyValuePair<int, Vector3> taskBonusIdAndPosition in taskBonusIdsAndPositions)
      {
        var taskId = taskBonusIdAndPosition.Key;
        var taskPosition = taskBonusIdAndPosition.Value;

        var progress = questEventPlayingStateUtility.GetTaskBonusProgress(questInProgress, taskId);
        // A bonus task with no saved progress starts at 0.
        int currentProgress = progress == null ? 0 : progress.currentProgress;

        var taskBonusPinView = questView.AddTaskBonusPin(viewModel.TaskPinsView.transform, taskPosition, questInProgress, taskId, currentProgress);
        taskBonusPinView.OnClickEvent += OnTaskBonusClickHandler;
      }
    }

    /// <summary>
    /// A bonus pin whose progress has reached its maximum is hidden instead of running the command.
    /// Otherwise the bonus command gets the pin's world position and the Standard pin type.
    /// </summary>
    private void OnTaskBonusClickHandler(ITaskBonusPinView taskBonusPinView)
    {
      var quest = taskBonusPinView.MyQuest;
      var taskId = taskBonusPinView.TaskId;

      var taskProgress = questEventPlayingStateUtility.GetTaskBonusProgress(quest, taskId);
      if (taskProgress != null && taskProgress.currentProgress >= taskProgress.maxProgress)
      {
        taskBonusPinView.Hide();
        return;
      }

      var pos = taskBonusPinView.transform.position;
      var command = new ExecuteQuestTaskBonusCommand(quest, taskId, pos, TaskPinType.Standard, null);
      commandExecutor.Execute(command);
    }

    /// <summary>
    /// Walks the tasks from index 0 and turns Hidden pins to Closed until amount pins are revealed.
    /// It skips complete tasks, pins that are not Hidden and indices with no pin. E.g. with amount
    /// 2, task 0 complete and tasks 1 to 3 hidden, pins 1 and 2 are revealed.
    /// </summary>
    private void OnSpawnTasksHandler(int startIndex, int amount)
    {
      bool deactivatedAPin = false;
      int spawnedTasks = 0;

      GameResourceConfig clueConfig = questInProgress.config.GetClueConfig();
      for (int i = 0; i < questInProgress.vo.tasksProgress.Length && spawnedTasks < amount; i++)
      {
        int taskIndex = i;
        bool indexOutOfBounds = taskIndex >= questView.taskPins.Count;
        if (indexOutOfBounds || questInProgress.vo.tasksProgress[i].IsComplete || questView.taskPins[taskIndex].State != TaskPinState.Hidden)
          continue;

        // With a clue quest, a normal pin is revealed only if it is not already in
        // spawnedTaskPins. The discovery-item pin is revealed only once.
        if (clueConfig != null)
        {
          var part = questView.taskPins[taskIndex];
          if (part.DiscoveryItem == null)
          {
            if (!questInProgress.vo.spawnedTaskPins.Contains(taskIndex))
            {
              deactivatedAPin = true;
              spawnedTasks++;
              part.State = TaskPinState.Closed;
            }
          }
          // Show the quest pin with the discover item
          else if (!discoverItemFound)
          {
            deactivatedAPin = true;
            questView.taskPins[taskIndex].State = TaskPinState.Closed;
            discoverItemFound = true;
            spawnedTasks++;
          }
        }
        else
        {
          deactivatedAPin = true;
          spawnedTasks++;
          if (taskIndex < questView.taskPins.Count)
          {
            questView.taskPins[taskIndex].State = TaskPinState.Closed;
          }
        }
      }

      // If you have all question items
      if (!discoverItemFound && questInProgress.config.GetClueConfig() != null && !deactivatedAPin)
      {
        for (int i = 0; i < questView.taskPins.Count; i++)
        {
          ITaskPinView taskPin = questView.taskPins[i];
          if (taskPin.DiscoveryItem != null)
          {
            discoverItemFound = true;
            // Show the quest pin with the discover item
            questView.taskPins[i].State = TaskPinState.Closed;
            break;
          }
        }
      }
      // If we have multiple pins active, reduce the number of active tasks by one
      if (!deactivatedAPin)
      {
        int activeTasks = questView.taskPins.FindAll(x => x.State != TaskPinState.Hidden).Count;
        if (activeTasks > 1)
        {
          activeTasks--;
          commandExecutor.Execute(new SetActiveTasksCommand(questInProgress, activeTasks));
        }
      }
    }

    private void OnTaskCompleteHandler(int val)
    {
      CheckForEventChats();
    }

    /// <summary>
    /// Nothing starts while a conversation is shown, when the quest is not Active, or when it has
    /// no event chats. Every chat whose completedTasks equals the current count is started, one
    /// after another.
    /// </summary>
    public void CheckForEventChats()
    {
      if (viewModel.quests.ConversationShown || 
          questInProgress.State != QuestStateEnum.Active ||
          questInProgress.config.eventChats == null)
        return;

      int tasksCompleted = questInProgress.vo.completedTasks;
      for (int i = 0; i < questInProgress.config.eventChats.Length; i++)
      {
        var eventChat = questInProgress.config.eventChats[i];

        // is the current task count an event convo start
        if (eventChat.completedTasks == tasksCompleted)
        {
          ShowConversation(questInProgress, eventChat.conversation);
        }
      }
    }

    /// <summary>
    /// Without a start dialog the conversation begins at its root, and setDialog tells the manager
    /// whether a specific dialog was chosen. The two handlers passed in supply the resource check
    /// and dialog positioning.
    /// </summary>
    private void ShowConversation(QuestModel quest, Conversation conversation, Dialog startDialog = null)
    {
      bool setDialog = startDialog != null;
      if (!setDialog)
        startDialog = conversation.GetRootDialog();

      bool showDialogResources = quest.ShowDialogResources();
      conversationManager.StartConversation(conversation, startDialog, setDialog, quest.config.detailedTrackingConversations, showDialogResources, CheckForResourceEventHandler, GetDialogPositionHandler);
    }

    /// <summary>
    /// The position comes from this quest's view and is parented to the quest objects transform, or
    /// null if there is none. It throws when the view is gone, as it is after HandleSceneLoaded
    /// clears questsView.
    /// </summary>
    private void GetDialogPositionHandler(Dialog dialog, bool transition, bool sceneChanged)
    {
      QuestsObjectsView questobjectsView = viewModel.QuestsObjectsView;
      Transform questsObjectsTransform = questobjectsView != null ? questobjectsView.transform : null;
      if (viewModel.quests.questsView != null && viewModel.quests.questsView.TryGetValue(questInProgress, out QuestVisualModel questView))
      {
        DialogPosition dialogPosition = questView.GetDialogPosition(dialog, characters, viewModel.PokerScene);
        dialogPosition.parent = questsObjectsTransform;

        conversationManager.ContinueSetDialogPosition(dialogPosition, dialog, transition, sceneChanged);
      }
      else
      {
        throw new Exception("Can not get quest view when searching for " + questInProgress.config.name + " State: " + questInProgress.State);
      }
    }

    /// <summary>
    /// The conversation is continued here only when the coroutine reports that no resources are
    /// needed.
    /// </summary>
    private void CheckForResourceEventHandler(DialogBase dialog, GameResource[] gameResources, bool showDialogResources) => CoroutineExecutor.StartCoroutine(dialogVisualUtility.CheckForResourceCoroutine(gameResources, (bool resourcesNeeded) =>
    {
      if (!resourcesNeeded)
        conversationManager.ContinueConversation(dialog, showDialogResources);
    }));

    private void GameResourceEventHandler(GameResourceEvent e)
    {
      // Only view updates for Clue resources are handled here. Each one records the collected clue
      // and looks up the quest that owns that discovery item.
      if (e.type == GameResourceEvent.GameResourceEventType.UpdateView && e.config != null && e.config.type == GameResourceType.Clue)
      {
        QuestModel associatedQuest = questsModel.FindQuestModelByDiscoveryItem(e.config);
        var gameSystemModel = viewModel.gameSystemModel;
        gameSystemModel.collectedClue = e.config;

        if (associatedQuest != null)
        {
          if (associatedQuest.State == QuestStateEnum.Active)
          {
            // The desperate-pin count, the completion command and the finishing all act on
            // questInProgress, while the Active check uses the quest found for the clue.
            int desperatePins = questInProgress.config.NumberOfPins(TaskPinType.Desperate);
            // new behavior introduces a number of desperate pins to use up the remaining pins
            if (desperatePins > 0)
            {
              if (new CompleteQuestProgressCommand(questInProgress) is var command && command.CanExecute)
              {
                commandExecutor.Execute(command);
              }

              //check if the quest is complete, to create bonus pins, or finish otherwise
              if (questInProgress.Progress == 1)
              {
                CreateTaskBonusPins();
              }
              else
              {
                questInProgress.Finish();
              }
            }
            else
            {
              questInProgress.Finish();
            }
          }
          else
          {
            logger.LogWarning(associatedQuest.config.name + " Quest state is already finished; Because of the amount of collected hearts probbaly.", null);
          }
        }
        else
        {
          logger.LogWarning("!!!", string.Format("could not find quest model for clue: {0}", e.config.resourceName));
        }
      }

      //check for goal quests for currency goals.
      questsModel.CheckForGoalQuests(questUtils, resModel, resUtils);
    }

    /// <summary>
    /// Any TimerEvent ends this state, whichever timer sent it.
    /// </summary>
    private void TimerEventHandler(TimerEvent e)
    {
      SwitchToGlobalUpdateState();
    }
  }
}
