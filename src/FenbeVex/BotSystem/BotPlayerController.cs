/*
 * Drives an automated player: while active, a coroutine repeatedly runs ordered lists of BotCheck
 * probes and moves an on-screen pointer view to the first one that hits. Init must run before
 * Start, because it creates the view and resolves the models the loop reads. Start picks the
 * delays, rebuilds the check lists, turns bot mode on and subscribes a per-second timer, and Stop
 * reverses this. Each Activate call bumps a run counter that an earlier loop compares against, so
 * a stopped or restarted bot ends the old coroutine at its next wait. Story quest events reset a
 * seconds counter that logs after two minutes without one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.BotSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.IoC.Events;
using FenbeVex.ResourcesEngine;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.Utilities;
using FenbeVex.SceneSystem;

namespace FenbeVex.BotSystem {
	public class BotPlayerController: Injectable, IBotPlayerController {

		private BotPlayerView view;
		private GlobalViewModel viewModel;
		private IScenesManager scenesManager;

		private bool active = false;
		private bool started = false;
		/// <summary>
		/// Generation counter bumped by every Activate; a StartBot loop exits once this no longer
		/// matches the value it captured.
		/// </summary>
		private int botRun = 0;

		private List<BotCheck> firstCheckList;
		private List<BotCheck> secondCheckList;

		/// <summary>
		/// Set when any check hits and cleared at the start of each loop pass; it makes CanCheck
		/// false, so the rest of that pass is skipped.
		/// </summary>
		private bool found = false;

		/// <summary>
		/// Defaults until Start overwrites them: fast mode gives 0.25s then 1.5s, normal mode gives
		/// 1s then 3s.
		/// </summary>
		private float firstDelay = 0.5f;
		private float secondDelay = 3f;

		private int secondsPassed = 0;

		public BotPlayerController () {
		}
			
		public void Init(Transform gameUiPanel) {
			IResourceManager resourceManager = this.Resolve<IResourceManager>();
			view = resourceManager.LoadAndInstantiate<BotPlayerView>(gameUiPanel, false);
			scenesManager = this.Resolve<IScenesManager>();
			viewModel = this.Resolve<GlobalViewModel>();
			this.Resolve<IEventManager>().AddListener<QuestModelEvent>(QuestModelEventHandler);
			Activate(false);
		}

		public void Start(bool fastMode, bool failFirst) {
			if (fastMode) {
				firstDelay = 0.25f;
				secondDelay = 1.5f;
			} else {
				firstDelay = 1f;
				secondDelay = 3f;
			}

			InitCheckList(failFirst);

			if (!started) {
				started = true;
			}

			Activate(true);
			this.Resolve<ITimeProvider>().OnSecondUpdate += OnSecondUpdate;
		}

		public void Stop() {
			Activate(false);
			secondsPassed = 0;
			this.Resolve<ITimeProvider>().OnSecondUpdate -= OnSecondUpdate;
		}

		private void OnSecondUpdate(float deltaTime) {
			secondsPassed++;
			// Logs on the 121st tick without a story quest event, then counts again from zero.
			if (secondsPassed > 2 * 60) {
				Debug.Log(secondsPassed + " seconds passed and story quest is not changed.");
				secondsPassed = 0;
			}
		}

		private void QuestModelEventHandler(QuestModelEvent e) {
			if (e.quest.config.type == QuestTypeEnum.Story) {
				secondsPassed = 0;
			}
		}

		/// <summary>
		/// The first list is tried on every pass; the second is tried only when nothing in the
		/// first hit and no quest, conversation, camera move or scene load is in progress.
		/// </summary>
		private void InitCheckList(bool failFirst) {
			firstCheckList = new List<BotCheck>();
			firstCheckList.Add(new BotTutorialCheck());
			firstCheckList.Add(new BotPopupCheck());
			firstCheckList.Add(new BotDialogOptionCheck());
			firstCheckList.Add(new BotDialogCheck());
			firstCheckList.Add(new BotTaskPinButtonCheck(failFirst));
			firstCheckList.Add(new BotTaskPinCheck());
			firstCheckList.Add(new BotPhoneCheck());

			secondCheckList = new List<BotCheck>();
			secondCheckList.Add(new BotDialogButtonCheck());
			secondCheckList.Add(new BotDoorCheck());
			secondCheckList.Add(new BotMapCheck());
			secondCheckList.Add(new BotSidebarCheck());
		}

		private void Activate(bool value) {
			viewModel.botMode = value;
			view.gameObject.SetActive(value);
			active = value;
			botRun++;

			if (active) {
				CoroutineExecutor.StartCoroutine(StartBot());
			}
		}

		private IEnumerator StartBot() {
			// The first delay is read once here, so a later change to it only affects a new loop.
			WaitForSeconds delay = new WaitForSeconds(firstDelay);
			int run = botRun;
			while (active && run == botRun) {
				found = false;

				yield return delay;
				// A Stop or restart during the wait ends this loop before it touches the view.
				if (run != botRun) {
					yield break;
				}

				if (SceneTransition) {
					continue;
				}

				yield return CoroutineExecutor.StartCoroutine(CheckFirst()).coroutine;
				if (SceneTransition) {
					continue;
				}

				// When the first pass finds nothing, the first list is retried after the longer
				// delay before the second list gets a turn.
				if (CanCheck) {
					yield return new WaitForSeconds(secondDelay);
					if (run != botRun) {
						yield break;
					}

					if (SceneTransition) {
						continue;
					}

					yield return CoroutineExecutor.StartCoroutine(CheckFirst()).coroutine;

					if (SceneTransition) {
						continue;
					}

					if (CanCheck) {
						yield return CoroutineExecutor.StartCoroutine(CheckSecond()).coroutine;
					}
				}
			}
		}

		private bool SceneTransition {
			get {
				return viewModel.quests.TransitionWindowVisible || scenesManager.SceneLoading;
			}
		}

		private bool CanCheck {
			get {
				return !found && viewModel.quests.ActiveQuest == null 
					&& !viewModel.quests.ConversationShown 
					&& !viewModel.CameraIsMoving && !scenesManager.SceneLoading;
			}
		}

		private IEnumerator CheckFirst() {
			foreach (BotCheck check in firstCheckList) {
				if (SceneTransition) {
					break;
				}
				yield return CoroutineExecutor.StartCoroutine(check.Check()).coroutine;

				if (check.result) {
					UpdateView(check.resultPosition);
					found = true;
					break;
				}
			}
		}

		private IEnumerator CheckSecond() {
			foreach (BotCheck check in secondCheckList) {
				if (SceneTransition || !CanCheck) {
					break;
				}
				yield return CoroutineExecutor.StartCoroutine(check.Check()).coroutine;

				if (check.result) {
					UpdateView(check.resultPosition);
					// A door hit holds this pass for another second delay before it finishes.
					if (check is BotDoorCheck) {
						yield return new WaitForSeconds(secondDelay);
					}
					found = true;
					break;
				}
			}
		}
			
		private void UpdateView(Vector3 value) {
			// Only x and y follow the target; the view keeps its own z.
			view.transform.position = new Vector3(value.x, value.y, view.transform.position.z);
		}

	}
}
