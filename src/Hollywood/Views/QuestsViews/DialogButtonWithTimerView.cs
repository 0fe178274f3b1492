/*
 * Shows a countdown button for a waiting quest and hides it once the quest leaves Accepted or its
 * wait runs out. Init subscribes to timer and quest events and binds the timer to the label. Each
 * timer event, and each change to this quest, re-checks through CheckMyQuest, which stops checking
 * after the first hide. Changes to other quests hide or show the children, and FixPosition nudges
 * the button clear of character objects.
 */
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Hollywood.Configs;
using System;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Logging;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.QuestsViews {
	public class DialogButtonWithTimerView : UIView, IDialogButtonWithTimerView {
		/// <summary>
		/// Minimum horizontal gap kept between the button and each character object.
		/// </summary>
		private const int CHARACTER_WIDTH = 90;
		[SerializeField]
		private LocalizationText timerText;

		[SerializeField]
		private Button timerButton;

		[Inject]
		private ITimeProvider timeProvider;

		[Inject]
		private GlobalViewModel globalViewModel;

		[Inject]
		private ICrashReporter crashReporter;

		[Inject]
		private DefaultCharacterManager characterManager;

		[Inject]
		private IEventManager eventManager;

		[Inject]
		private UnityEngine.ILogger logger;

		[Inject]
		private Timer timer;

		private GameObject go;
		private bool destroyed;
		private QuestModel myQuest;

		/// <summary>
		/// Forwards subscriptions straight to timerButton.onClick.
		/// </summary>
		public event UnityAction OnButtonClick {
			add {
				this.timerButton.onClick.AddListener(value);
			}
			remove {
				this.timerButton.onClick.RemoveListener(value);
			}
		}
		public override void Init() {
			base.Init();
			this.go = this.gameObject;
			this.eventManager.AddListener<TimerEvent>(this.TimerEventHandler);
			this.eventManager.AddListener<QuestModelEvent>(this.QuestModelEventHandler);
			this.timer = this.Resolve<Timer>();
			this.timer.Init(this.timerText, this.TimerCompleteCallbackHandler, string.Empty);
		}

		/// <summary>
		/// This quest takes precedence; another quest becoming Active hides the children, and one
		/// becoming Collected shows them again.
		/// </summary>
		private void QuestModelEventHandler(QuestModelEvent e) {
			if (e.quest == this.myQuest) {
				this.CheckMyQuest();
			} else if (e.quest.State == QuestStateEnum.Active) {
				this.ActiveChilds(false);
			} else if (e.quest.State == QuestStateEnum.Collected) {
				this.ActiveChilds(true);
			}
		}

		private void ActiveChilds(bool value) {
			foreach(Transform child in this.transform) {
				child.gameObject.SetActive(value);
			}
		}

		private void TimerEventHandler(TimerEvent e) {
			this.CheckMyQuest();
		}

		/// <summary>
		/// Hides the view when the quest has left Accepted or its wait time is used up; destroyed
		/// stops any further checks after the first hide.
		/// </summary>
		private void CheckMyQuest() {
			if(!destroyed && this.myQuest != null) {
				if(this.myQuest.State != QuestStateEnum.Accepted) {
					this.Hide();
					return;
				}
				if (this.myQuest.GetWaitTimeLeft(this.timeProvider) <= 0) {
					this.Hide();
				}
			}
		}

		/// <summary>
		/// Runs base.Hide at most once; later calls only keep destroyed set.
		/// </summary>
		public override void Hide() {
			if (!this.destroyed) {
				base.Hide();
			}
			this.destroyed = true;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			if (this.eventManager != null) {
				this.eventManager.RemoveListener<TimerEvent>(this.TimerEventHandler);
				this.eventManager.RemoveListener<QuestModelEvent>(this.QuestModelEventHandler);
			}

			if (this.timer != null) {
				this.timer.Uninit();
			}
		}
		public void SetPosition(Vector3 value) {
			
			
			// go is cached in Init, and Unity's null comparison also treats a destroyed object as
			// null.
			if (go != null) {
				go.transform.position = value;
			} else {
				logger.LogWarning(nameof(DialogButtonWithTimerView), "Attempt has been made to change position of destroyed button " + GetType().Name);
			}
		}

		public Vector3 GetPosition() {
			return this.transform.position;
		}

		public void FixPosition() {
			var characterObjects = GetCharacterObjects();

			this.MovDialogTimerObjectIfNeeded(characterObjects);
		}

		GameObject[] GetCharacterObjects() {
			var objs = globalViewModel.quests.cachedCharacters
				.FindAllCharacters((x) => true).Select((x) => x.Value).ToList();

			var defaultCharacterObject = this.characterManager.DefaultCharacterView.gameObject;

			if (defaultCharacterObject != null) {
				objs.Add(this.characterManager.DefaultCharacterView.gameObject);
				objs.AddRange(globalViewModel.quests.cachedCharacters
				              .FindAllCharacters((x) => true).Select((x) => x.Value));
			}

			return objs.ToArray();
		}

		/// <summary>
		/// Shifts the button right by 90 whenever a character lies within 90 of its x, then
		/// restarts the scan. For example, a button at 100 and a character at 150 are 50 apart, so
		/// the button moves to 190; 40 apart moves it to 280; 130 apart ends. Exceptions are
		/// logged, not thrown.
		/// </summary>
		void MovDialogTimerObjectIfNeeded(GameObject[] characterObjects) {
			try {
				foreach (var characterObject in characterObjects) {
					if (characterObject == null) {
						continue;
					}

					var uiPos = GetPosition();
					var distance = Mathf.Abs(characterObject.transform.position.x - uiPos.x);

					if (distance < CHARACTER_WIDTH) {
						Vector3 pos = new Vector3(uiPos.x + CHARACTER_WIDTH, uiPos.y, uiPos.z);
						this.SetPosition(pos);
						this.MovDialogTimerObjectIfNeeded(characterObjects);
						break;
					}
				}
			} catch(Exception e) {
				this.logger.Log("MovDialogTimerObjectIfNeeded: " + e.Message);
			}
		}

		public int TimeLeft {
			set {
				this.SetTimeLeft(value);
			}
		}

		/// <summary>
		/// An active quest hides the children, and the timer restarts from the given value.
		/// </summary>
		private void SetTimeLeft(int value) {
			if (globalViewModel.quests.ActiveQuest != null) {
				this.ActiveChilds(false);
			}
			this.timer.StopTimer();
			this.timer.StartTimer(value);
		}

		/// <summary>
		/// Completion deactivates the GameObject without calling Hide.
		/// </summary>
		private void TimerCompleteCallbackHandler() {
			this.gameObject.SetActive(false);
		}

		public QuestModel MyQuest {
			set {
				this.myQuest = value;
			}
		}
	}
}
