/*
 * Shows a pin for a quest task's bonus, which the camera can move to when tapped. SetData stores
 * the quest and task, hides the pin's renderers, and replays the "Tap" animation trigger once per
 * progress step before showing the renderers again. A click raises the view's own event plus a
 * task pin event and a UI click event. Those events are created in Init, so Init must run before
 * any click.
 */
using System;
using System.Collections;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Tasks
{
	public class TaskBonusPinView : NormalSceneObjects, IMonoBehaviour, ITaskBonusPinView
	{
		[SerializeField]
		private ExtendedButton taskButton;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private Renderer[] renderers;

		private int pinWidth;

		[Inject]
		private ICameraManager cameraManager;

		private QuestModel myQuest;

		private int taskId;

		private TaskPinEvent taskPinEvent;

		private UIClickEvent uiClickEvent;

		public event Action<ITaskBonusPinView> OnClickEvent;

		public QuestModel MyQuest
		{
			get
			{
				return myQuest;
			}
			private set
			{
				myQuest = value;
			}
		}

		public int TaskId
		{
			get
			{
				return taskId;
			}
			private set
			{
				taskId = value;
			}
		}

		public override void Init()
		{
			base.Init();
			uiClickEvent = new UIClickEvent();
			uiClickEvent.view = this;
			taskPinEvent = new TaskPinEvent();
			taskButton.onClick.AddListener(OnClick);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			taskButton.onClick.RemoveAllListeners();
		}

		public void SetData(QuestModel quest, int taskId, int progress)
		{
			MyQuest = quest;
			TaskId = taskId;
			SetRenderersActive(false);
			// Coroutines cannot start on an inactive object, so an inactive pin skips the replay
			// and shows its renderers straight away.
			if (base.gameObject != null && base.gameObject.activeInHierarchy)
			{
				StartCoroutine(InitProgress(progress));
			}
			else
			{
				SetRenderersActive(true);
			}
		}

		public override void OnClick()
		{
			// The view's own event fires first, before the animation, the camera check and the
			// broadcast events.
			this.OnClickEvent.Dispatch(this);
			animator.SetTrigger("Tap");
			cameraManager.CheckForNewPosition(base.transform.position.x, pinWidth);
			taskPinEvent.Dispatch();
			uiClickEvent.Dispatch();
		}

		/// <summary>
		/// Example: progress 3 sets the trigger on three consecutive frames, waits one second, then
		/// shows the renderers; progress 0 only waits. If the animator is destroyed, the coroutine
		/// stops and the renderers stay hidden.
		/// </summary>
		private IEnumerator InitProgress(int progress)
		{
			for (int i = 0; i < progress; i++)
			{
				yield return null;
				if (animator == null)
				{
					yield break;
				}
				animator.SetTrigger("Tap");
			}
			yield return new WaitForSeconds(1f);
			SetRenderersActive(true);
		}

		private void SetRenderersActive(bool value)
		{
			Renderer[] array = renderers;
			foreach (Renderer renderer in array)
			{
				// Null entries in the renderer list are skipped.
				if (renderer != null)
				{
					renderer.enabled = value;
				}
			}
		}
	}
}
