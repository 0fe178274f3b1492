/*
 * Shows one gesture slot by picking one of four serialized state components to match that slot's
 * current state in the view model, and by driving that component's lifecycle. SetData injects all
 * four components, looks up the slot by index, picks the matching one, initializes it, fills it
 * and wires its button. Init subscribes to the view model's OnChangeState. When that event names
 * this widget's slot index, the active component is uninitialized before SetData rebuilds. This
 * releases its button listener and per-state resources before the next component takes over.
 */
using System;
using Hollywood.Views.RomanceViews.RomanceGestureTab.RomanceGestureSlotWidgetComponents;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab
{
	public class RomanceGestureSlotWidget : UIView, Injectable, IInitable, IUninitable
	{
		public bool Uninited { get; private set; }
		
		[SerializeField] private RomanceGestureSlotWidgetAbstractState _unlockState = default;
		[SerializeField] private RomanceGestureSlotWidgetAbstractState _emptyState = default;
		[SerializeField] private RomanceGestureSlotWidgetAbstractState _cooldownState = default;
		[SerializeField] private RomanceGestureSlotWidgetAbstractState _collectState = default;
		[Inject] private IRomanceGestureViewModel _gestureViewModel = default;
		
		private RomanceGestureSlotWidgetAbstractState _viewState;
		private int _gestureSlotIndex;

		public RomanceGestureSlotWidget()
		{
		}

		public override void Init()
		{
			base.Init();
			_gestureViewModel.OnChangeState += OnStateChange;
			Uninited = false;
		}

		public override void Uninit()
		{
			// Uninit the active state first, so its button listener and anything it started, such
			// as the cooldown timer, are released before this widget drops its view model
			// subscription.
			UninitCurentViewState();
			// The view model is injected, so it can still be null if Uninit runs on a widget that
			// was never injected.
			if (_gestureViewModel != null)
			{
				_gestureViewModel.OnChangeState -= OnStateChange;
			}
			Uninited = true;
			base.Uninit();
		}

		public void SetData(int gestureSlotIndex)
		{
			_unlockState.Inject();
			_emptyState.Inject();
			_cooldownState.Inject();
			_collectState.Inject();
			
			var data = _gestureViewModel.ViewData;
			_gestureSlotIndex = gestureSlotIndex;
			var slotData = data.GetGestureSlotByIndex(_gestureSlotIndex);

			switch (slotData.Data.State)
			{
				case RomanceGestureSlotData.RomanceGestureSlotState.Locked:
					_viewState = _unlockState;
					break;
				case RomanceGestureSlotData.RomanceGestureSlotState.Empty:
					_viewState = _emptyState;
					break;
				case RomanceGestureSlotData.RomanceGestureSlotState.Cooldown:
					_viewState = _cooldownState;
					break;
				case RomanceGestureSlotData.RomanceGestureSlotState.Collect:
					_viewState = _collectState;
					break;
				default:
					// A state value outside the four known cases throws here, instead of leaving
					// _viewState null and failing later at Init.
					throw new ArgumentOutOfRangeException();
			}
			
			_viewState.Init();
			// Order matters: Init plays the state's animation, SetData loads this slot's data into
			// the component, and AddAction then hooks the button to the component's OnAction.
			_viewState.SetData(_gestureSlotIndex).AddAction();
		}

		private void OnStateChange(int gestureSlotIndex)
		{
			// Every widget receives every slot's change event, so only the widget showing that
			// index rebuilds.
			if (_gestureSlotIndex != gestureSlotIndex)
				return;

			UninitCurentViewState();
			SetData(_gestureSlotIndex);
		}

		private void UninitCurentViewState()
		{
			if (_viewState != null)
			{
				_viewState.Uninit();
				_viewState = null;
			}
		}
	}
}
