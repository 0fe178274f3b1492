/*
 * Drives a scene object the player taps to run a click command, ending in a reward animation.
 * Start waits a short random delay, injects and resolves its services, and builds a command named
 * after the GameObject. It then either arms the buttons or disables clicking, and finally decides
 * whether the object is shown at all. Clicks and the per-frame Update both check the command's
 * CanExecute. SetTrigger drives the animator by clearing every parameter before setting the named
 * one.
 */
using System;
using System.Collections;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.Audio;
using UnityEngine.UI;
using FenbeVex.Configs;
using FenbeVex.QuestEngine.Utilities;

namespace FenbeVex.Game.Tappables
{
	public class TappableObject : MonoBehaviour, Injectable
	{
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private Button[] buttons;
		private ICommandExecutor commandExecutor;
		private GameConfig gameConfig;
		private IQuestsModel quests;
		private IQuestUtilities questUtils;

		[Inject]
		AudioManager audioManager;

		private TappableObjectClickCommand cmd;

		bool clickingDisabled;

		public TappableObject() {
		}

		IEnumerator Start ()
		{
			// The random wait of 0.1 to 0.5 seconds staggers the start-up of many tappables.
			yield return new WaitForSeconds (UnityEngine.Random.Range (0.1f, 0.5f));
			this.InjectMono();

			// If any service fails to resolve, the coroutine stops here, leaving no command, no
			// click listeners and the active state unchanged, so Update does nothing.
			if (!this.TryToResolve (out quests) || !this.TryToResolve (out gameConfig) || !this.TryToResolve (out commandExecutor) || !this.TryToResolve (out questUtils)) {
				yield break;
			}

			cmd = new TappableObjectClickCommand (name);
			cmd.Inject ();

			if (cmd.CanExecute) {
				SetTrigger ("Idle");
				buttons.ForEach (x => x.onClick.AddListener (OnClickHandler));
			}
			else {
				DisableClickng ();
			}

			// The object is visible only when an episode is current and its id is above zero.
			var canShow = questUtils.CurrentEpisode != default(FenbeVex.QuestEngine.Configs.EpisodeConfig) && questUtils.CurrentEpisode.id > 0;

			// Random.value lies between 0 and 1, so with a probability of 0.3 a roll of 0.7 hides
			// the object, and roughly 30% of starts keep it visible.
			if (gameConfig != null && gameConfig.tappableConfig.tappableObjectsAppearRandomly && UnityEngine.Random.value > gameConfig.tappableConfig.propabilityForTappableObjectToAppear) {
				canShow = false;
			}
				
			gameObject.SetActive (canShow);
		}

		public void SetTrigger(string trigger)
		{
			foreach( var param in animator.parameters ) {
				animator.SetBool( param.name, false );
			}
			animator.SetBool (trigger, true);
		}

		void OnClickHandler(){
			audioManager.PlaySound (audioManager.Config.clickSound, false);
			if (cmd.CanExecute) {
				commandExecutor.Execute (cmd);
				var clicks = quests.tappableQuestsModel.tappableClicksInThePeriod;
				// The count is read after Execute; with a click amount of 5, counts of 5 or 10
				// give remainder 0 and play the reward animation.
				var remainder = (clicks % gameConfig.tappableConfig.tappableObjectClickAmount);
				SetTrigger ("OnClick");
				if (remainder == 0) {
					PlayDestructionAnimation ();
				}
			}
			else {
				DisableClickng ();
			}
		}

		void Update ()
		{
			if (clickingDisabled == false && cmd != null) {
				if (!cmd.CanExecute) {
					DisableClickng ();
				}
			}
		}

		void DisableClickng () {
			clickingDisabled = true;
			buttons.ForEach (x => x.onClick.RemoveListener (OnClickHandler));
			SetTrigger ("Init");
		}

		void PlayDestructionAnimation ()
		{
			// This leaves clickingDisabled false, so Update can still switch to the Init animation
			// if the command later stops being executable.
			buttons.ForEach (x => x.onClick.RemoveListener (OnClickHandler));
			SetTrigger ("Reward");
		}

		void OnDestroy ()
		{
			buttons.ForEach (x => x.onClick.RemoveListener (OnClickHandler));
		}
	}

}
