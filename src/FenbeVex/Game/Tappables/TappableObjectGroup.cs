/*
 * Shows this object only while no quest is active, no conversation is shown and the scene mode is
 * Normal, and hides it otherwise. Awake subscribes to conversation, active-quest and scene-mode
 * events, each of which recomputes visibility, and OnDestroy unsubscribes them. OnEnable
 * recomputes visibility as well. The itemsVisible flag records the last state applied, so that
 * ShowAll can skip redundant shows.
 */
using UnityEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.SceneSystem;
using FenbeVex.IoC;
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;

namespace FenbeVex.Game.Tappables
{
	public class TappableObjectGroup : MonoBehaviour, Injectable
	{
		[Inject]
		private GameConfig gameConfig;

		[Inject]
		private GlobalViewModel globalViewModel;
		[Inject]
		private IScenesManager scenesManager;
		[Inject]
		private UnityEngine.ILogger logger;

		private bool itemsVisible = true;

		private void Awake()
		{
			// Injection must run before the subscriptions below, because they dereference the
			// injected globalViewModel and scenesManager.
			this.InjectMono();

			globalViewModel.quests.OnConversationShown += OnConversationShownHandler;
			globalViewModel.quests.OnQuestActive += UpdateItemsVisibility;
			scenesManager.OnSceneModeChanged += OnSceneModeChangedHandler;
		}

		void OnEnable()
		{
			UpdateItemsVisibility();
		}

		private void OnDisable()
		{
			itemsVisible = false;
		}

		private void OnDestroy()
		{
			globalViewModel.quests.OnConversationShown -= OnConversationShownHandler;
			globalViewModel.quests.OnQuestActive -= UpdateItemsVisibility;
			scenesManager.OnSceneModeChanged -= OnSceneModeChangedHandler;
		}

		private void ShowAll(bool show = true)
		{
			// Skips a redundant show, which would otherwise retrigger OnEnable. A hide always
			// runs, as the flag reads hidden after OnDisable while the object may still be active.
			if (show && itemsVisible) return;
			// The flag is set before SetActive. The OnEnable that activation triggers then
			// re-enters UpdateItemsVisibility and returns early instead of activating again.
			itemsVisible = show;
			gameObject.SetActive(show);
			return;
		}

		private void UpdateItemsVisibility()
		{
			// If a dependency is missing, an error is logged and the current visibility is left
			// unchanged.
			if (globalViewModel == null || globalViewModel.quests == null || scenesManager == null)
			{
				logger.LogError("Error in CashPinGroup/UpdatePinsVisibility: globalViewModel == null || globalViewModel.quests == null || scenesManager == null", null);
				return;
			}

			bool show = globalViewModel.quests.ActiveQuest == null && !globalViewModel.quests.ConversationShown && scenesManager.CurrentSceneMode == SceneMode.Normal;
			ShowAll(show);
		}

		private void OnSceneModeChangedHandler(SceneMode sceneMode)
		{
			UpdateItemsVisibility();
		}

		private void OnConversationShownHandler(bool shown, ConversationTypeEnum type)
		{
			UpdateItemsVisibility();
		}

	}
}
