/*
 * Declares the injectable view model of a romance gesture tab. It holds a gesture model and a
 * write-only gestures config, builds tab view data and character data, and tracks a selected
 * character. Slot state changes by slot index and is announced through OnChangeState with an int.
 * It also performs resource transactions and converts them to and from their raw form.
 */
using FenbeVex.Configs;
using FenbeVex.Game.GameResourceSystem;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem.Configs;
using FenbeVex.UserResourceEngine.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    public interface IRomanceGestureViewModel : Injectable
    {
        event Action<int> OnChangeState;
        IList<RelationshipCharacterViewData> CharactersData { get; }
        RomanceGestureModel RomanceGestureModel { get; set; }
        RomanceGesturesConfig RomanceGesturesConfig { set; }
        RomanceGestureTabViewData ViewData { get; }

        void Build();
        void SetStateData(int gestureSlotIndex, IRomanceGestureSlotStateData data);
        void UpdateSelectedCharacter(string characterId);
        void PerformTransactions(IList<GameResourceTransaction> transactions);
        Sprite GetSelectedCharacterAvatarById(string characterId);
        void GenerateRandomSlots();

        /// <summary>
        /// The two converters mirror each other: a List of raw entries becomes a transaction array,
        /// and a transaction array becomes a List of raw entries.
        /// </summary>
        GameResourceTransaction[] GetGameResourceTransactionFromRawData(List<GameResourceTransactionRaw> rawData);
        List<GameResourceTransactionRaw> GetGameResourceTransactionRawFromTransactions(GameResourceTransaction[] transactions);
    }
}
