/*
 * Phone-call style conversation view that shows the other character and the player character in
 * two clickable frames, each forwarding clicks to the dialog view. ShowCharacterImage and
 * ShowUserCharacterImage switch the talking and listening animations on every line. They load a
 * new character model only when the configured character changes. StartConversation clears the
 * cached configs and views and hides both frames, so each conversation loads its models again.
 * Awake records the local position and Start restores it.
 */
using FenbeVex.Game.Characters;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.IoC;
using FenbeVex.Configs;
using FenbeVex.Utilities;
using UnityEngine.Events;

namespace FenbeVex.DialogEngine {
	public abstract class AbstractPhoneConversationView: ConversationView {

		/// <summary>
		/// Animation trigger names passed to PlayAnimation; the speaking side gets Talking and the
		/// other side gets Listening.
		/// </summary>
		private const string AnimationListening = "PhoneListening";
		private const string AnimationTalking = "PhoneTalking";

		[SerializeField]
		private Transform characterFrame;
		[SerializeField]
		private Transform userCharacterFrame;
		private ICharacterFactory characterFactory;
		/// <summary>
		/// Last configs shown in each frame; comparing against them skips reloading when the same
		/// character speaks again.
		/// </summary>
		private CharacterConfig playerCharacter;
		private CharacterConfig otherCharacter;

		/// <summary>
		/// Set only once the asynchronous load callback fires, so animation calls made before that
		/// are skipped by the null checks.
		/// </summary>
		private CharacterView playerCharacterView;
		private CharacterView otherCharacterView;

		private Vector3 initLocalPosotion;

		public override void Init() {
			characterFactory = Resolve<ICharacterFactory>();
			base.Init();

			// Both character frames act as tap targets that advance the dialog like the dialog
			// view itself.
			characterFrame.GetComponent<Button>().onClick.AddListener(()=> {
				dialogView.OnClick();
			});
			userCharacterFrame.GetComponent<Button>().onClick.AddListener(()=> {
				dialogView.OnClick();
			});
		}

		private void Awake() {
			initLocalPosotion = transform.localPosition;
		}

		private void Start() {
			transform.localPosition = initLocalPosotion;
		}

		public void ShowCharacterImage(Dialog dialog) {
			SetPointer(dialog, false, TextAnchor.LowerRight, true);
			PlayUserCharacterAnimation(AnimationListening);
			PlayOtherCharacterAnimation(AnimationTalking);
			// Animations are switched before this early return, so consecutive lines from the same
			// character still swap talking and listening.
			if (dialog.character == otherCharacter) {
				return;
			}
			otherCharacter = dialog.character;

			characterFrame.gameObject.SetActive(true);
			// Clears the previous model before loading the new one into the frame.
			characterFrame.RemoveChildren();
			characterFactory.LoadBundleAndCreateCharacter(dialog.character, (CharacterView character) => {
				character.transform.SetParent(characterFrame, false);
				character.SetUILayer(4);
				character.PlayAnimation(AnimationTalking);
				otherCharacterView = character;
			});
		}

		public void ShowUserCharacterImage(Dialog dialog, CharacterConfig playercharacterConfig) {
			SetPointer(dialog, true, TextAnchor.LowerLeft, true);
			// The player frame plays the talking animation only when the line's character is the
			// player; otherwise it listens.
			var playerAnimation = dialog.character.isPlayer ? AnimationTalking : AnimationListening;
			PlayUserCharacterAnimation(playerAnimation);
			PlayOtherCharacterAnimation(AnimationListening);
			if (playercharacterConfig == playerCharacter) {
				return;
			}
			playerCharacter = playercharacterConfig;

			userCharacterFrame.gameObject.SetActive(true);
			userCharacterFrame.RemoveChildren();
			characterFactory.LoadBundleAndCreateCharacter(playercharacterConfig, (CharacterView character) => {
				character.transform.SetParent(userCharacterFrame, false);
				character.SetUILayer(3);
				// The loaded model starts with the animation chosen for the line that triggered
				// the load.
				character.PlayAnimation(playerAnimation);
				playerCharacterView = character;
			});
		}

		public override void StartConversation() {
			// Clearing the cached configs forces the first lines of the next conversation to load
			// fresh models.
			otherCharacter = null;
			playerCharacter = null;

			otherCharacterView = null;
			playerCharacterView = null;

			base.StartConversation();
			// The frames stay hidden until a Show...Image call activates them.
			characterFrame.gameObject.SetActive(false);
			userCharacterFrame.gameObject.SetActive(false);
		}

		public override void Show() {
			base.Show();
		}

		private void PlayUserCharacterAnimation(string triggerName) {
			if (playerCharacterView != null) {
				playerCharacterView.PlayAnimation(triggerName);
			}
		}

		private void PlayOtherCharacterAnimation(string triggerName) {
			if (otherCharacterView != null) {
				otherCharacterView.PlayAnimation(triggerName);
			}
		}

	}
}
