/*
 * Shows a quest button beside a character and turns a click into a quest interaction request.
 * SetData binds the character, side and quest, resets the quest list through SetQuests and offsets
 * the button; SetQuests can then fill a drop-down with one entry per quest. A click either toggles
 * that drop-down or goes through OnQuestClick, and every click broadcasts a UIClickEvent so the
 * other buttons close their drop-downs. Scene mode changes show the button only in Normal mode, at
 * the location of its quest's current state.
 */
using System;
using FenbeVex.Audio;
using FenbeVex.Common;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.States;
using FenbeVex.QuestEngine.UI;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.ResourcesEngine;
using Hollywood.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews {
	public class DialogButtonView : NormalSceneObjects, IActivatableScreenItem, IDialogButtonView {
		[SerializeField]
		protected Image icon;

		[SerializeField]
		private Transform numberOfQuestsPanel;

		[SerializeField]
		private StandardText numberOfQuestsText;

		[SerializeField]
		private Transform questsDropDownPanel;

		[SerializeField]
		private Transform questsDropDownListPanel;

		/// <summary>
		/// SetData uses x to shift the button toward the pointer side, and SetQuests uses y as the
		/// button's local height; both are skipped when useOriginalPosition is set.
		/// </summary>
		private Vector2 multipleIconsOffset = new Vector2(70, 210);

		[Inject]
		private GlobalViewModel globalViewModel;

		[Inject]
		private IQuestsStateManager questStateManager;

		[Inject]
		private ICameraManager cameraManager;

		[Inject]
		private FenbeVex.Graphic.PhotoBoothItems.IPhotoCache photoCache;

		[Inject]
		private IScenesManager scenesManager;

		[Inject]
		private IWidgetManager widgetManager;

		[Inject]
		private IResourceManager resourceManager;

		[Inject]
		private IEventManager eventManager;

		[Inject]
		private IActivatioHelper activatioHelper;

		[Inject]
		private Config globalConfig;

		public CharacterConfig character { get; set; }

		public bool pointerRight { protected get; set; }

		protected QuestModel quest;

		public virtual QuestModel Quest {
			get {
				return this.quest;
			}
		}

		public UnityEngine.UI.Button Button {
			get {
				return this.button;
			}
		}

		public bool StartDialog {
			get;
			set;
		}

		public bool useOriginalPosition {
			get;
			set;
		}

		public virtual Dialog myDialog {
			protected get;
			set;
		}

		protected bool visible;
		/// <summary>
		/// Holds the length of the last SetQuests array, or 0 for null; the drop-down and the count
		/// badge are used only when it is above 1.
		/// </summary>
		private int numberOfQuests;
		private UIClickEvent uiClickEvent;

		public override void Init() {
			base.Init();
			this.uiClickEvent = new UIClickEvent();
			this.uiClickEvent.view = this;
			this.button.onClick.AddListener(() => this.OnClick());
			this.eventManager.AddListener<UIClickEvent>(this.UIClickEventHandler);
		}

		private void UIClickEventHandler(UIClickEvent e) {
			// Clicks on other buttons close this drop-down; the null checks skip the work once
			// objects are destroyed.
			if (e.view != this && this != null && this.questsDropDownPanel != null) {
				this.questsDropDownPanel.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// SetQuests(null) runs first, which zeroes the count and sets the local y; the x shift is
		/// then added to the current world position. For example, with pointerRight and the default
		/// offset a button at x 300 moves to 370, and otherwise to 230.
		/// </summary>
		public virtual void SetData(CharacterConfig character, bool pointerRight, QuestModel quest) {
			this.character = character;
			this.pointerRight = pointerRight;
			this.quest = quest;
			this.SetQuests(null);
			var multiplyIconsOffsetX = 0f;
			if (!useOriginalPosition) {
				if (pointerRight) {
					multiplyIconsOffsetX = multipleIconsOffset.x;
				} else {
					multiplyIconsOffsetX = multipleIconsOffset.x * -1;
				}
			}

			var pos = this.button.transform.position;
			this.button.transform.position = new Vector3(pos.x + multiplyIconsOffsetX,
				pos.y, pos.z);

			this.name = "DialogButton_" + quest.config.name + "_" + character.name;

			// Only quests that don't auto-start their arrival conversation register with the
			// activation helper.
			if (!quest.config.autoStartArrivalConversation) {
				// Setup Active/Deactive Custom Quest's Dialog
				this.activatioHelper.RegisterButton(this);
			}

			this.SetActive();
		}

		/// <summary>
		/// A collected quest detaches this handler and keeps its current active state. Otherwise
		/// the button is active only in Normal mode, while the state manager is exactly a
		/// QuestGlobalUpdateState, and when the location of the quest's current state is the
		/// current scene.
		/// </summary>
		protected override void HandlerOnSceneModeChanged(SceneMode sceneMode) {
			if (this.quest != null && this.quest.State == QuestStateEnum.Collected) {
				this.scenesManager.OnSceneModeChanged -= HandlerOnSceneModeChanged;
				return;
			}

			var value = sceneMode == SceneMode.Normal && questStateManager.CurrentState
				.GetType() == typeof(QuestGlobalUpdateState);

			if (value) {
				var sceneConfig = this.quest.config.GetQuestStateLocation(this.quest.State);
				value = sceneConfig == this.globalViewModel.CurrentSceneConfig;
			}

			try {
				gameObject.SetActive(value);
			} catch { }
		}

		/// <summary>
		/// The prefab's sprite is replaced only when a custom start icon is configured.
		/// </summary>
		public virtual void SetActive() {
			if (this.quest.config.customStartIcon != null) {
				this.icon.sprite = this.quest.config.customStartIcon;
			}
		}

		public bool Activate {
			set {
				gameObject.SetActive(value);
				this.SetVisible(value);
			}
		}

		/// <summary>
		/// With two or more quests a click toggles the drop-down, and opening it tweens the camera
		/// to this button's x; otherwise the click interacts with Quest directly. The UIClickEvent
		/// is dispatched after either path.
		/// </summary>
		public override void OnClick() {
			if (this.numberOfQuests > 1) {
				var wasOpen = this.questsDropDownPanel.gameObject.activeInHierarchy;
				this.questsDropDownPanel.gameObject.SetActive(!wasOpen);
				if (!wasOpen) {
					this.cameraManager.TweenCameraTo(this.transform.position.x);
				}
			} else {
				this.OnQuestClick(this.Quest);
			}

			uiClickEvent.Dispatch();
		}


		public event Action<IActivatableScreenItem> OnActivate;

		/// <summary>
		/// Shared by the single-quest path and every drop-down entry; the quest passed in may
		/// differ from Quest.
		/// </summary>
		private void OnQuestClick(QuestModel clickQuest) {
			
			base.OnClick();
			
			if (OnActivate != null) {
				OnActivate(this);
			}
			
			this.questsDropDownPanel.gameObject.SetActive(false);
			this.SetVisible(false);
			this.globalViewModel.quests.DispatchOnQuestInteractionRequested(clickQuest);
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			this.button.onClick.RemoveAllListeners();
			if (this.eventManager != null) {
				this.eventManager.RemoveListener<UIClickEvent>(this.UIClickEventHandler);
			}

			this.activatioHelper.UnregisterButton(this);
		}

		public void SetVisible(bool value) {
			if (this.icon != null) {
				this.icon.enabled = value;
			}

			this.visible = value;
		}

		public bool Visible {
			get {
				return this.visible;
			}
		}

		/// <summary>
		/// Rebuilds the drop-down on each call: old entries are removed, the panel is closed and
		/// the button's local y is reset. Entries and the count badge appear only for two or more
		/// quests.
		/// </summary>
		public void SetQuests(QuestModel[] quests) {
			this.numberOfQuests = quests != null ? quests.Length : 0;
			this.questsDropDownListPanel.RemoveChildren();
			this.questsDropDownPanel.gameObject.SetActive(false);

			var multiplyIconsOffsetY = !this.useOriginalPosition ? multipleIconsOffset.y : 0;

			this.button.transform.localPosition = new Vector3(this.button.transform.localPosition.x, multiplyIconsOffsetY,
				this.button.transform.localPosition.z);

			if (this.numberOfQuests > 1) {
				this.numberOfQuestsPanel.gameObject.SetActive(true);
				this.numberOfQuestsText.text = this.numberOfQuests.ToString();

				foreach (QuestModel t in quests) {
					// Per-iteration copy that the listener and the photo callback capture.
					QuestModel clickQuest = t;
					var questButton = this.widgetManager.Show<StartQuestButtonView>(this.questsDropDownListPanel.transform, false, false, false, false);

					Sprite characterQuestSprite = null;
					var affiliatedCharacter = clickQuest.config.affiliatedCharacter;
					if (affiliatedCharacter != null) {
						characterQuestSprite = this.resourceManager.LoadSpriteFromAtlas(affiliatedCharacter.characterQuestSpritePath);
					}

					questButton.SetData(characterQuestSprite, clickQuest.config.title);

					// The player's entry is set again with the cached photo when GetPhoto calls
					// back.
					if (affiliatedCharacter != null && affiliatedCharacter.isPlayer) {
						this.photoCache.GetPhoto(
							"sidebar_player_photo",
							(sprite) => {
								questButton.SetData(sprite, clickQuest.config.title);
							});
					}

					questButton.button.onClick.AddListener(() => this.OnQuestClick(clickQuest));
				}
			} else {
				this.numberOfQuestsPanel.gameObject.SetActive(false);
			}
		}

		public void SetPosition(Vector3 value) {
			this.transform.position = value;
		}

		public Vector3 GetPosition() {
			return this.transform.position;
		}

		public void SetButtonPosition(Vector3 value) {
			this.button.transform.position = value;
		}

		public Vector3 GetButtonPosition() {
			return this.button.transform.position;
		}

		/// <summary>
		/// The cast truncates toward zero, so 12.7 gives 12 and -12.7 gives -12.
		/// </summary>
		public int GetButtonPositionX() {
			return (int)this.button.transform.position.x;
		}

		/// <summary>
		/// Restore and Deactivate leave the GameObject active and toggle only the icon and, when
		/// there is more than one quest, the count badge.
		/// </summary>
		public void Restore() {
			UpdateVisibility(true);
		}

		public void Deactivate() {
			UpdateVisibility(false);
		}
		private void UpdateVisibility(bool value) {
			if (this.questsDropDownPanel != null) {
				if (this.numberOfQuests > 1) {
					this.numberOfQuestsPanel.gameObject.SetActive(value);
				}
			}
			SetVisible(value);

		}
	}	
}
