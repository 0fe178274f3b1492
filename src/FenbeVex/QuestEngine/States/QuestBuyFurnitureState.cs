/*
 * A lifecycle state that waits for a quest's furniture purchase to be reflected in the player
 * image. OnStart subscribes to scene-loaded and player-image events, and Uninit must remove both.
 * A scene load switches to QuestGlobalUpdateState. A player-image change starts a coroutine that
 * waits until no DecorationShopView is left, finishes the quest if FinishQuestCommand allows it,
 * and then switches to QuestDialogPlayingState. Either path sets NextState, marks IsDone and
 * raises OnDone.
 */
using System;
using System.Collections;
using Hollywood.Views.DecorationViews;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.Game.QuestSystem.Utilities.Visual.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.QuestEngine.States
{
  public class QuestBuyFurnitureState : ISingleton, Injectable, IManager, IGameLifecycleState
  {
    public event Action OnDone;

    [Inject]
    private IQuestVisualUtility questVisualUtility;

    [Inject]
    private IQuestPriorityModel questPriorityModel;

    [Inject]
    private GlobalViewModel globalViewModel;

    [Inject]
    private PlayerImageModel playerImageModel;

    private bool isDone;
    private IGameLifecycleState nextState;
    private QuestModel questInProgress;

    public bool IsDone
    {
      get { return isDone; }
    }

    public IGameLifecycleState NextState
    {
      get { return nextState; }
    }

    /// <summary>
    /// globalViewModel is set directly here, even though the field is also marked for injection.
    /// </summary>
    public QuestBuyFurnitureState(QuestModel quest, GlobalViewModel viewModel)
    {
      globalViewModel = viewModel;
      questInProgress = quest;
    }

    private void HandleSceneLoaded(SceneSwitchParams para, Action cb)
    {
      SwitchToGlobalUpdateState();
    }

    private void SwitchToGlobalUpdateState()
    {
      nextState = new QuestGlobalUpdateState();
      isDone = true;
      OnDone.Dispatch();
    }

    private void OnPlayerImageChangedHandler()
    {
      //Making sure the Quest start is synchron - call in a coroutine call the start of the dialog
      CoroutineExecutor.StartCoroutine(FinishQuestDelayed());
    }

    private IEnumerator FinishQuestDelayed()
    {
      // The condition is polled each frame until no DecorationShopView object exists in the scene.
      yield return new WaitUntil(() => UnityEngine.Object.FindObjectOfType<DecorationShopView>() == null);
      FinishQuestCommand finishCommand = new FinishQuestCommand(questInProgress, null, false);
      finishCommand.Inject();
      // If the command cannot execute, the quest is not finished and no state change happens, so
      // this state stays not done.
      if (finishCommand.CanExecute)
      {
        questInProgress.Finish();
        SwitchToDialogState();
      }
    }

    private void SwitchToDialogState()
    {
      // The last argument is true only when QuestAutoStartDisabled is null. The v2 and v1 parts of
      // the result are passed to the dialog state in that order.
      var questModel = questPriorityModel.GetQuestToProcess(
        globalViewModel.quests.questsView.Keys,
        globalViewModel.CurrentSceneConfig.SceneName,
        globalViewModel.quests.QuestAutoStartDisabled == null);

      nextState = new QuestDialogPlayingState(questModel.v2, questModel.v1, globalViewModel);

      isDone = true;
      OnDone.Dispatch();
    }

    public void OnStart()
    {
      globalViewModel.OnLocationSceneLoadedAndProcessed += HandleSceneLoaded;
      playerImageModel.OnChanged += OnPlayerImageChangedHandler;
    }

    /// <summary>
    /// Removes exactly the two handlers OnStart added, so a finished state no longer reacts to
    /// scene loads or image changes.
    /// </summary>
    public void Uninit()
    {
      globalViewModel.OnLocationSceneLoadedAndProcessed -= HandleSceneLoaded;
      playerImageModel.OnChanged -= OnPlayerImageChangedHandler;
    }

    public void Update()
    {
    }
  }
}
