/*
 * Energy header bar that shows current energy as a slider fraction of max energy, plus a countdown
 * to the next energy point. InitValues reads the energy, stores it through SetValue and then
 * refreshes the slider, the timer and the max-energy event. It runs again when the timer
 * completes, when the user's last-empty-energy time changes, and after any transaction batch that
 * contains an energy refill. OnDestroy unsubscribes those and uninitialises the timer.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Store;
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserSystem;

namespace Hollywood.Views.HeaderViews
{
	public class EnergyBarView : SimpleBarView
	{
		private const int ENERGY_TIMER_VISIBLE_AMOUNT = 8;
		#region properties
		public event Action<bool> OnMaxEnergy;

		[SerializeField]
		protected Slider slider;

		[SerializeField]
		protected FenbeVex.Localization.LocalizationText timerText;

		[SerializeField]
		Animator animator;

		[Inject]
		private Timer 						timer;

		[Inject]
		IResourceUtils resUtils;

		[Inject]
		private IGameResourceModel 			gameResources;
		
		[Inject]
		private UserDataModel user;

		[Inject]
		private IStoreProvider store;

		#endregion

		#region Life cycle methods

		public override void Init()
		{
			base.Init();
			resEnum = GameResourceEnum.Energy;
			// The timer writes its countdown into timerText and calls back when it finishes. That
			// reloads the values and restarts the countdown if GetNextEnergyIn is still positive.
			timer.Init(timerText, TimerCompleteCallbackHandler);
			user.OnLastEmptyEnergyAtChanged += LastEmptyEnergyAtChangedHandler;
			gameResources.OnTransactionApplied += OnTransactionAppliedHandler;
		}

		void LastEmptyEnergyAtChangedHandler()
		{
			InitValues();

			if (animator != null)
			{
				if (timerText.isActiveAndEnabled && animator.isInitialized)
				{
					animator.SetTrigger("Animate");
				}
			}
		}

		public override void OnClick()
		{
			store.StoreCurrentResource = GameResourceEnum.Energy;
			base.OnClick();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (timer != null)
			{
				timer.Uninit();
			}

			if (user != null)
			{
				user.OnLastEmptyEnergyAtChanged -= LastEmptyEnergyAtChangedHandler;
			}

			if (gameResources != null)
			{
				gameResources.OnTransactionApplied -= OnTransactionAppliedHandler;
			}
		}
		#endregion

		#region Event handlers

		void TimerCompleteCallbackHandler()
		{
			InitValues();
		}

		protected override void HandleTooltipTriggerClicked()
		{
			var config = resUtils.GetGameResourceConfig(GameResourceEnum.Energy);
			string title = config.resourceName.Translate();
			string text = string.Format("hud.tooltip.energy.text".Translate());

			ShowTooltipView(null, text, title, config.sprite);
		}

		#endregion

		public override void InitValues()
		{
			var newValue = resUtils.GetEnergy();
			SetValue(newValue);
			UpdateEnergyBar();
		}

		private void OnTransactionAppliedHandler(TransactionBatch batch)
		{
			bool energyTransactionSucceeded = batch.transaction.Contains(x => x is EnergyRefillTransaction);

			if (energyTransactionSucceeded)
			{
				InitValues();
			}
		}

		public void UpdateEnergyBar()
		{
			// currentValue is the base field that SetValue has just set in InitValues, so calling
			// this method alone reuses the last stored energy.
			int energy = currentValue;
			int maxEnergy = resUtils.GetMaxEnergy();
			int time = resUtils.GetNextEnergyIn();
			UpdateView(energy, maxEnergy, time);
		}

		private void UpdateView(int energy, int maxEnergy , int time = 0)
		{
			// Example: 3 energy of a max of 10 gives 0.3. Values outside the slider's range are
			// clamped by the Slider. Because this is float division, a max of 0 yields infinity or
			// NaN rather than an exception.
			float currentValue = (float)energy / (float)maxEnergy;

			slider.value = currentValue;
			if (time > 0)
			{
				timer.StartTimer(time);
			}
			else
			{
				timer.StopTimer();
			}

			if (timerText != null)
			{
				// The timer text stays visible when energy equals the max, and only energy above
				// the max hides it, while OnMaxEnergy reports true at or above the max. For
				// example, 10 of 10 shows the text and sends true.
				timerText.gameObject.SetActive(energy <= maxEnergy);
				OnMaxEnergy.Dispatch(energy >= maxEnergy);
			}
		}
	}
}
