/*
 * Tracks whether a career tutorial has finished by watching one checkpoint through the injected
 * checkpoint model. The constructor injects dependencies, builds the checkpoint from the given key
 * and subscribes to checkpoint changes. When a change for that key arrives, the handler
 * unsubscribes, raises OnComplete and drops all listeners, so completion is signalled at most once
 * per instance. Empty gives a shared model that is already complete.
 */
using System;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerTutorialModel : Injectable, ICareerTutorialModel
    {
        public const string CHECKPOINT_1 = "QuestUIItemClicked_StartJournalismCareerJob_Tag";
        public const string CHECKPOINT_1_1 = "ShowCareerSidebarItemAtFirst";
        public const string CHECKPOINT_2 = "QuestUIItemClicked_StartFashionCareerJob_Tag";
        public const string CHECKPOINT_2_1 = "CareerSystemSpecializationPopupSeen";
        public const string CHECKPOINT_2_2 = "CareerSystemTrainingPopupSeen";
        public const string CHECKPOINT_4 = "UnlockCareerGearItemShop";
        /// <summary>
        /// Repeats the six checkpoint constants' values in the same order as literals, so changing
        /// a constant does not change this array.
        /// </summary>
        public static string[] CHECKPOINTS = new string[]
        {
            "QuestUIItemClicked_StartJournalismCareerJob_Tag",
            "ShowCareerSidebarItemAtFirst",
            "QuestUIItemClicked_StartFashionCareerJob_Tag",
            "CareerSystemSpecializationPopupSeen",
            "CareerSystemTrainingPopupSeen",
            "UnlockCareerGearItemShop"
        };
        public static int[] QUEST_IDS = new int[4] { 858, 859, 860, 861 };

        /// <summary>
        /// One shared instance backs Empty for every caller.
        /// </summary>
        private static readonly ICareerTutorialModel EmptyModel = new CareerActivatedTutorialModel();

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private ICheckpointModel checkpointModel;

        private readonly CheckpointVO activatedCheckpoint;

        /// <summary>
        /// Reads live from the checkpoint model on each access rather than from a cached flag.
        /// </summary>
        public bool Complete => checkpointModel.IsReached(activatedCheckpoint, true);

        public static ICareerTutorialModel Empty => EmptyModel;

        public event Action OnComplete;

        public CareerTutorialModel(string completeTutorialCheckpointKey)
        {
            // Must run before the subscription below, because checkpointModel is only assigned by
            // injection.
            this.Inject(null);
            activatedCheckpoint = new CheckpointVO(completeTutorialCheckpointKey, 1);
            checkpointModel.OnCheckpointChanged += CheckpointModelOnOnCheckpointChanged;
        }

        private void CheckpointModelOnOnCheckpointChanged(CheckpointVO obj)
        {
            // Only the key is compared, so any change to this key, whatever its value, counts as
            // completion.
            if (obj.key == activatedCheckpoint.key)
            {
                // Unsubscribing before dispatch keeps a repeated change for the same key from
                // raising OnComplete again.
                checkpointModel.OnCheckpointChanged -= CheckpointModelOnOnCheckpointChanged;
                this.OnComplete.Dispatch();
                this.OnComplete = null;
            }
        }
    }
}
