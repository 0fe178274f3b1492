/*
 * Waits for a quest's UI item to be clicked, as recorded in a checkpoint, then hands off to
 * another quest state. OnStart subscribes to scene-load and checkpoint-change events and checks
 * once; Uninit unsubscribes. A checkpoint value of 1 finishes the quest and leads to a
 * finished-dialog state, while a scene load leads to a global update state.
 */
using System;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Game.Characters;
using FenbeVex.Utilities;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Game.ApplicationModels;
using UnityEngine;

namespace FenbeVex.QuestEngine.States
{
    public class QuestClickUIState : ISingleton, IGameLifecycleState
    {
        [Inject] private DefaultCharacterManager defaultCharacterManager;
        [Inject] private ICheckpointModel checkpointsModel;
        [Inject] private GlobalViewModel viewModel;

        public event Action OnDone;

        private bool isDone;
        private QuestModel quest;

        private IGameLifecycleState nextState;

        public QuestClickUIState(QuestModel quest)
        {
            this.quest = quest;
        }

        /// <summary>
        /// A scene load ends this state even if the quest is unfinished; the character manager
        /// receives the scene parameters and callback after OnDone fires.
        /// </summary>
        private void HandleSceneLoaded(SceneSwitchParams para, Action cb)
        {
            defaultCharacterManager.AddDefaultCharacter();
            
            nextState = new QuestGlobalUpdateState();
            isDone = true;
            OnDone.Dispatch();
            defaultCharacterManager.HandleSceneLoaded(para, cb);
        }

        private void OnCheckpointChangedHandler(CheckpointVO checkpoint)
        {
            TryToFinishQuest();
        }

        private void TryToFinishQuest()
        {
            // The key joins the prefix and the configured tag, so tag "Map" gives
            // "QuestUIItemClicked_Map"; a missing checkpoint leaves the state waiting.
            if (checkpointsModel.Get("QuestUIItemClicked_" + quest.config.uiItemTag, out var checkpointItem))
            {
                if (checkpointItem.value == 1)
                {
                    // The command is only checked through CanExecute; the quest itself is finished
                    // by quest.Finish.
                    var command = new FinishQuestCommand(quest, null, false);
                    command.Inject();
                    
                    if (command.CanExecute)
                    {
                        quest.Finish();

                        nextState = new QuestDialogPlayingState(quest, QuestDialogPlayingState.QuestDialogState.Finished, viewModel);
                        isDone = true;
                        OnDone.Dispatch();
                    }
                }
            }
        }

        public bool IsDone => isDone;
        public IGameLifecycleState NextState => nextState;

        public void OnStart()
        {
            viewModel.OnLocationSceneLoadedAndProcessed += HandleSceneLoaded;
            checkpointsModel.OnCheckpointChanged += OnCheckpointChangedHandler;
            
            // The immediate check catches a click recorded before this state started.
            TryToFinishQuest();
        }

        public void Uninit()
        {
            viewModel.OnLocationSceneLoadedAndProcessed -= HandleSceneLoaded;
            checkpointsModel.OnCheckpointChanged -= OnCheckpointChangedHandler;
        }

        public void Update()
        {

        }
    }
}
