/*
 * Base class for drop items that appear in the scene. SetData stores the config, the amount and
 * the target object. StartFly reads the screen size and the camera, shows the amount in the
 * config's text colour, and sizes the image, the shine and the collider. It then places the item
 * at the world point under the mouse. StartHideDelayed waits a random ground time and then calls
 * StartHide if the item is still active. Collect cancels that wait and adds the reward, which
 * notifies listeners and deactivates the object instead of destroying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Audio;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenbeVex.UserResourceEngine {
	public abstract class AbstractRewardDropItemView : UIView, IRewardDropItemView {
		
		public event Action<IRewardDropItemView> OnAddReward;

		[Inject]
		protected AudioManager audioManager;

		[Inject]
		protected GameConfig gameConfig;

		[Inject]
		protected CameraView CameraView;

		protected Camera cam;

		protected int cameraMaxOffset;

		protected Text text;
		protected bool isHidden;
		
		[SerializeField]
		protected Vector2 xForce = new Vector2(-200f, 200f);
		[SerializeField]
		protected Vector2 yForce = new Vector2(20f, 300f);
		[SerializeField]
		protected Image image;
		[SerializeField]
		protected Image imageShine;
		[HideInInspector]
		private int _amount;
		[HideInInspector]
		private GameResourceConfig _config;
		[HideInInspector]
		public GameObject flyTo;

		protected float dropItemMinHeight;

		public Vector3 midScale = new Vector3(1f, 1f, 1f);

		protected BoxCollider2D boxCollider;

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

		public abstract void HandleClick();

		public virtual void StartFly() {
			// Half the screen width; on a screen 1920 pixels wide this is 960.
			cameraMaxOffset = Screen.width / 2;
			int height = Screen.height;
			// Integer division is used. For a height of 1080 this gives -(1080 - 270) = -810,
			// which is three quarters of the screen below zero.
			dropItemMinHeight = -(height - height / 4);
			cam = CameraView.GetComponent<Camera>();
			text = gameObject.GetComponentInChildren<Text>();
			// When a Text child exists, config must already be set by SetData, because its text
			// colour is read here.
			if (text) {
				text.text = amount.ToString();
				text.color = config.textColor;
			}
			gameObject.transform.localScale = midScale;

			InitImage();
			// This must follow InitImage, because the collider copies the image size that
			// InitImage has just set.
			InitCollider();

			transform.position = GetStartPosition();
		}

		public void Collect() {
			// This stops a pending automatic hide, so StartHide cannot run after the reward has
			// been taken.
			CoroutineExecutor.StopCoroutine(hideDelayedCoroutine);
			AddReward();
		}

		public void Reset() {
			isHidden = false;
		}

		private void InitImage() {
			if (config != null) {
				var iconSprite = config.dropItemSprite;
				if (iconSprite != null) {
					image.sprite = iconSprite;
					image.SetNativeSize();
					imageShine.sprite = iconSprite;
					imageShine.SetNativeSize();
				} else {
					image.sprite = null;
					image.material = config.material;
					image.rectTransform.sizeDelta = config.nativeSize;
					imageShine.sprite = null;
					imageShine.material = config.material;
					imageShine.rectTransform.sizeDelta = config.nativeSize;
				}
			}
		}

		private void InitCollider() {
			boxCollider = gameObject.GetComponent<BoxCollider2D>();
			if (boxCollider != null && image != null) {
				boxCollider.size = image.rectTransform.sizeDelta;
			}
		}

		Vector3 GetStartPosition() {
			Vector3 pos = Input.mousePosition;
			// The mouse position has z = 0 here. Only its x and y are kept, so the item stays at
			// its own depth.
			pos = cam.ScreenToWorldPoint(pos);
			return new Vector3(pos.x, pos.y, transform.position.z);
		}

		protected Vector3 GetScreenCenterPosition() {
			int x = Screen.width / 2;
			int y = Screen.height / 2;
			Vector3 screenCenter = cam.ScreenToWorldPoint(new Vector3(x, y));
			return new Vector3(screenCenter.x, screenCenter.y, transform.position.z);
		}

		protected float GetHeight() {
			return (transform as RectTransform).rect.height;
		}

		protected float GetWidth() {
			return (transform as RectTransform).rect.width;
		}

		/// <summary>
		/// Adds the reward.
		/// </summary>
		protected void AddReward() {
			if (config != null) {
				OnAddReward?.Invoke(this);

			}
			if (gameObject != null) {
				// The object is only deactivated, not destroyed, so the same GameObject stays in
				// the scene.
				gameObject.SetActive(false);
			}
		}
		
		private void OnMouseDown() {
			HandleClick();
		}

		protected virtual IEnumerator StartHideDelayed() {
			// The time on the ground is drawn between the x and y of the config's
			// dropItemGroundTime range.
			var waitTime = UnityEngine.Random.Range(gameConfig.dropItemGroundTime.x, gameConfig.dropItemGroundTime.y);

			yield return new WaitForSeconds(waitTime);
			
			// The component may have been destroyed during the wait. Unity's null comparison
			// catches that, and inactive items are also skipped.
			if (this != null && gameObject.activeInHierarchy) {
				StartHide();
			}
		}

		/// <summary>
		/// The base version only plays the click sound. Subclasses override it to add their own
		/// hide behaviour.
		/// </summary>
		protected virtual void StartHide(bool clicked = false) {
			audioManager.PlaySound(audioManager.Config.dropItemClick);
		}

		public void SetData(GameResourceConfig config, int amount, GameObject flyTo) {
			this.config = config;
			this.amount = amount;
			this.flyTo = flyTo;
			Reset();
		}
	}
}
