/*
 * Base class for drop items that are shown as popups rather than flown through the scene. SetData
 * stores the config and amount and clears the hidden flag, and StartFly sets the icon. A click, or
 * a call to Hide, plays the click sound and hands off to the subclass's StartHide. FlyOut plays
 * the "Collect" animation. When that animation finishes, the reward is added and the popup
 * manager's moving flag is cleared.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Audio;

namespace FenbeVex.UserResourceEngine {
	public abstract class AbstractRewardDropItemPopup : PopupView, IRewardDropItemView {
		public event Action<IRewardDropItemView> OnAddReward;

		[SerializeField]
		AnimatedView animatedView;

		[SerializeField]
		protected Image image;

		[Inject]
		protected AudioManager audioManager;

		[Inject]
		UI.PopUpManager popupManager;

		[Inject]
		protected ILocalizationManager localization;
		[HideInInspector]
		private int _amount;
		[HideInInspector]
		private GameResourceConfig _config;

		protected Text text;
		protected bool isHidden;

		protected CoroutineExecutor.CoroutineItem hideDelayedCoroutine;

		public int amount {
			get {
				return _amount;
			}
			set {
				_amount = value;
			}
		}

		public GameResourceConfig config {
			get {
				return _config;
			}
			set {
				_config = value;
			}
		}

		bool Inited => base.Inited;

		public override void OnClick() {
            OnMouseDown();
        }

		public virtual void StartFly() {
			InitImage();
			isShowCompleted = true;
		}

		protected void FlyOut() {
			animatedView.SetTrigger("Collect");
			// The handler removes itself when it runs, so each FlyOut leads to at most one
			// AddReward from the animation.
			animatedView.onFinish += OnCollectAnimationFinishedHandler;
		}

		public void Collect() {
			AddReward();
		}

		public void Reset() {
			isHidden = false;
		}

		private void InitImage() {
			// With no config the image is left unchanged. Without a drop sprite, the config's
			// material and native size draw the icon instead.
			if (config != null) {
				var iconSprite = config.dropItemSprite;
				if (iconSprite != null) {
					image.sprite = iconSprite;
					image.SetNativeSize();
				} else {
					image.sprite = null;
					image.material = config.material;
					image.material.SetFloat("_Brightness", 1.0f);
					image.rectTransform.sizeDelta = config.nativeSize;
				}
			}
		}

		/// <summary>
		/// Adds the reward.
		/// </summary>
		protected void AddReward() {
			if (config != null) {
				// Listeners are told only when a config exists. OnHideComplete below is raised in
				// either case, so the popup closes even without a reward.
				OnAddReward?.Invoke(this);
			}
			OnHideComplete?.Invoke(this);
		}

		protected void OnMouseDown() {
			audioManager.PlaySound(audioManager.Config.dropItemClick);
			StartHide();
		}

		protected abstract void StartHide();

		public void SetData(GameResourceConfig config, int amount, GameObject flyTo) {
			this.config = config;
			this.amount = amount;
			Reset();
		}

		protected void OnCollectAnimationFinishedHandler() {
			animatedView.onFinish -= OnCollectAnimationFinishedHandler;
			AddReward();
			// This runs after the reward is added, so the popup manager only treats the popup as
			// settled once the reward has been handed on.
			popupManager.PopupIsMovingInOrOut = false;
		}

		public override void Hide() {
			this.OnClick();
		}
	}
}
