/*
 * Base for the per-state parts of a gesture slot. It keeps the slot index and the view model's
 * current data, plays the state's animation on Init, and adds and removes the button's OnAction
 * listener. It also passes state writes and resource conversions through to the injected view
 * model. The expected call order is Init, then SetData, then AddAction. Subclasses override
 * SetData to read their own typed state data, and OnAction to move the slot to another state
 * through SetStateData.
 */
using System.Collections.Generic;
using FenbeVex.Audio;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab.RomanceGestureSlotWidgetComponents
{
    public abstract class RomanceGestureSlotWidgetAbstractState : MonoBehaviour, Injectable, IInitable, IUninitable
    {
        public bool Inited { get; private set; }
        public bool Uninited { get; set; }
        
        [SerializeField] protected UnityEngine.UI.Button Button = default;
        [SerializeField] protected Animator Animator = default;
        [Inject] protected IRomanceGestureViewModel GestureViewModel = default;
        
        protected int Index { get; set; }
        protected RomanceGestureTabViewData Data { get; set; }
        /// <summary>
        /// Kept private, so subclasses reach the slot only through GetCustomStateData, already cast
        /// to their own state data type.
        /// </summary>
        private RomanceGestureSlotData SlotData { get; set; }
        protected abstract string AnimationTriggerName { get; }

        public virtual void Init()
        {
            Inited = true;
            Uninited = false;
            // Animator must be assigned in the inspector, because Init plays the state's animation
            // straight away.
            ShowVisualState();
        }

        public virtual void Uninit()
        {
            Inited = false;
            Uninited = true;
            if (Button != null)
            {
                // Pairs with AddAction; state components are reused across rebuilds, so without
                // this removal a later click would call OnAction once for every earlier SetData.
                Button.onClick.RemoveListener(OnAction);
            }
        }

        public virtual RomanceGestureSlotWidgetAbstractState SetData(int index)
        {
            Index = index;
            Data = GestureViewModel.ViewData;
            // Data and SlotData are read once here, so later view model changes reach this
            // component only through another SetData call, which the widget makes from
            // OnChangeState.
            SlotData = Data.GetGestureSlotByIndex(index);
            return this;
        }
        
        protected T GetCustomStateData<T>()
            where T : class, IRomanceGestureSlotStateData
        {
            return SlotData.GetData<T>();
        }
        
        public RomanceGestureSlotWidgetAbstractState AddAction()
        {
            if (Button == null)
            {
                // Returning this even without a button keeps the widget's SetData(...).AddAction()
                // chain valid.
                return this;
            }
            
            Button.onClick.AddListener(OnAction);
            return this;
        }
        
        protected void SetStateData(IRomanceGestureSlotStateData data)
        {
            // Writes new state data for this component's Index; the widget then swaps the visible
            // component when the view model raises OnChangeState for that index.
            GestureViewModel.SetStateData(Index, data);
        }
        
        protected void PerformeTransaction(IList<GameResourceTransaction> transactions)
        {
            GestureViewModel.PerformTransactions(transactions);
        }
        
        protected Sprite GetSelectedCharacterAvatarById(string characterId)
        {
            return GestureViewModel.GetSelectedCharacterAvatarById(characterId);
        }
        
        protected GameResourceTransaction[] GetGameResourceTransactionFromRawData(List<GameResourceTransactionRaw> rawData)
        {
            return GestureViewModel.GetGameResourceTransactionFromRawData(rawData);
        }
        
        protected List<GameResourceTransactionRaw> GetGameResourceTransactionRawFromTransactions(GameResourceTransaction[] transactions)
        {
            return GestureViewModel.GetGameResourceTransactionRawFromTransactions(transactions);
        }
        
        private void ShowVisualState()
        {
            // AnimationTriggerName is passed to Animator.Play, so it must name an animator state,
            // not a trigger parameter.
            Animator.Play(AnimationTriggerName);
        }

        protected virtual void OnAction()
        {
        }
    }
}
