/*
 * Drives the gesture tab. Build combines the characters, the gesture model's slot list and a
 * random set of gesture offers per slot into RomanceGestureTabViewData. Slot changes go through
 * SetStateData, which runs a command against the model and then raises OnChangeState with the slot
 * index. Before Build runs, RomanceGestureModel, RomanceGesturesConfig and the first
 * CharactersData entry must be set, and the two methods that change ViewData do nothing until it
 * has run. Two helpers convert between raw and resolved resource transactions.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.Utilities.Extensions.Collections;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.Game.RomanceSystem.Commands;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.RomanceSystem;
using FenbeVex.RomanceSystem.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
	public class RomanceGestureViewModel : Injectable, IRomanceGestureViewModel
	{
        // models
        public RomanceGesturesConfig RomanceGesturesConfig { get; set; }

        public IList<RelationshipCharacterViewData> CharactersData { get; private set; }

        // inject
        [Inject]
        private ICommandExecutor _commandExecutor;
        [Inject]
        private ICharacterCollectionConfig _characters;
        [Inject]
        private IResourceManager _resourceManager;

        [FenbeVex.IoC.Inject]
        private FenbeVex.Game.GameResourceSystem.Configs.IGameResourceCollection gameResourceCollection;

        public event Action<int> OnChangeState;

        // model
        public RomanceGestureModel RomanceGestureModel { get; set; }

        public RomanceGestureTabViewData ViewData { get; private set; }

        // CTs
        public RomanceGestureViewModel()
        {
            // A fixed array of three entries; they start null and must be filled through the IList
            // indexer before Build reads entry 0.
            CharactersData = new RelationshipCharacterViewData[3];
        }

        // methods
        public void Build()
        {
            // The first character is selected by default, and the model's slot list is handed over
            // by reference, not copied.
            var viewData = new RomanceGestureTabViewData
            {
                Characters = CharactersData,
                GestureSlots = RomanceGestureModel.SlotStates,
                Gestures = GetRandomGestures(RomanceGestureModel.SlotStates),
                SelectedCharacterId = CharactersData[0].Config.id,
            };
            ViewData = viewData;
        }

        public void SetStateData(int gestureSlotIndex, IRomanceGestureSlotStateData data)
        {
            // The command receives the live model, and the event fires only after Execute returns.
            var command = new RomanceGestureSetSlotCommand(gestureSlotIndex, this.RomanceGestureModel, data);
            _commandExecutor.Execute(command);
            
            // update
            OnChangeState?.Dispatch(gestureSlotIndex);
        }

        public void UpdateSelectedCharacter(string characterId)
        {
            if (ViewData != null)
            {
                ViewData.SelectedCharacterId = characterId;
            }
        }

        public Sprite GetSelectedCharacterAvatarById(string characterId)
        {
            var character = _characters.GetCharacterConfig(characterId);
            var sprite = _resourceManager.LoadSpriteFromAtlas(character.characterHappySpritePath);
            return sprite;
        }

        public void PerformTransactions(IList<UserResourceEngine.Models.GameResourceTransaction> transactions)
        {
            _commandExecutor.Execute(new RomanceGestureTransactionalCommand(transactions));
        }

        /// <summary>
        /// Rerolls the offers for every slot; does nothing before Build.
        /// </summary>
        public void GenerateRandomSlots()
        {
            if (ViewData != null)
            {
                ViewData.Gestures = GetRandomGestures(RomanceGestureModel.SlotStates);
            }
        }

        /// <summary>
        /// Each raw entry becomes a transaction that uses the resource config found by its
        /// ResourceId and its MinValue as the amount. Order is kept, so two raw entries give a
        /// two-element array.
        /// </summary>
        public UserResourceEngine.Models.GameResourceTransaction[] GetGameResourceTransactionFromRawData(List<UserResourceEngine.Models.GameResourceTransactionRaw> rawData)
        {
            var transactions = new List<UserResourceEngine.Models.GameResourceTransaction>();
            foreach (var raw in rawData)
            {
                var gameResourceConfig = this.gameResourceCollection.GetGameResource(raw.ResourceId);
                transactions.Add(new UserResourceEngine.Models.GameResourceTransaction(gameResourceConfig, raw.MinValue));
            }

            return transactions.ToArray();
        }

        /// <summary>
        /// The reverse direction: each transaction is wrapped by the raw type's constructor,
        /// keeping order.
        /// </summary>
        public List<UserResourceEngine.Models.GameResourceTransactionRaw> GetGameResourceTransactionRawFromTransactions(UserResourceEngine.Models.GameResourceTransaction[] transactions)
        {
            var rawTransactions = new List<UserResourceEngine.Models.GameResourceTransactionRaw>();
            foreach (var transaction in transactions)
            {
                rawTransactions.Add(new UserResourceEngine.Models.GameResourceTransactionRaw(transaction));
            }

            return rawTransactions;
        }

        /// <summary>
        /// Returns one offer list per slot, so 4 slots give 4 lists of numGestures each; only the
        /// slot count is read, not the slot contents.
        /// </summary>
        private IList<IList<RomanceLeaderboardGestureConfig>> GetRandomGestures(IList<RomanceGestureSlotData> gestureSlotData, int numGestures = 3)
        {
            var results = new List<IList<RomanceLeaderboardGestureConfig>>();
            for (var i = 0; i < gestureSlotData.Count; i++)
            {
                results.Add(GetRandomGesture(numGestures));
            }
            return results;
        }
        /// <summary>
        /// Requires a non-empty Gestures pool. The pool is appended to itself until the list holds
        /// at least numGestures entries, then it is shuffled and cut to numGestures. With a pool of
        /// A and B and numGestures 3, the list grows to A B A B, so an offer can repeat a gesture.
        /// A pool of three or more gives one copy of each gesture.
        /// </summary>
        private IList<RomanceLeaderboardGestureConfig> GetRandomGesture(int numGestures)
        {
            var gestures = RomanceGesturesConfig.Gestures.ToList();
            var gesturesReturn = new List<RomanceLeaderboardGestureConfig>();
            
            while (gesturesReturn.Count < numGestures)
            {
                gesturesReturn = gesturesReturn.Concat(gestures).ToList();
            }
            gesturesReturn.CryptoShuffle();
            gesturesReturn = gesturesReturn.GetRange(0, numGestures);
            
            return gesturesReturn;
        }
	}
}
