/*
 * Settings popup that mirrors the audio and notification preferences into toggles, sliders and
 * handle sprites, and writes the user's changes back through commands. Init saves the scene's
 * handle sprites as the "on" sprites, fills the controls from the audio model and the user, then
 * adds listeners, hides the social controls and shows the app version. Toggling sound or music
 * saves both audio channels together. Toggling notifications runs a command on the user. The
 * legal, terms, help and reset buttons open a link, a report popup, or a confirmation that clears
 * the cache and reloads the game.
 */
using Assets.Hollywood.Views;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine.UI;
using FenbeVex.IoC;
using Hollywood;
using FenbeVex.Game;
using UnityEngine;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.Localization;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Audio;
using FenbeVex.UserSystem;
using Newtonsoft.Json;
using FenbeVex.Controllers.Commands;

namespace Hollywood.Views.GameSettings
{
	public class GameSettingsPopup : PopupView
	{
		#region Injects

		[SerializeField]
		private Sprite musicOffSprite;
		[SerializeField]
		private Sprite soundOffSprite;
		[SerializeField]
		private Sprite notificationOffSprite;

		/// <summary>
		/// These are not serialized. Init fills them from the handle images' sprites as set in the
		/// scene, so those images must show the on state before Init runs.
		/// </summary>
		private Sprite musicOnSprite;
		private Sprite soundOnSprite;
		private Sprite notificationOnSprite;

		[SerializeField]
		private Image musicHandleImage;
		[SerializeField]
		private Image soundHandleImage;
		[SerializeField]
		private Image notificationHandleImage;

		[SerializeField]
		private Toggle soundToggle;
		[SerializeField]
		private Toggle musicToggle;
		[SerializeField]
		private Toggle notificationToggle;
		[SerializeField]
		private Toggle facebookToggle;
		[SerializeField]
		private ExtendedButton inviteFriendsButton;

		[SerializeField]
		private Slider soundSlider;

		[SerializeField]
		private Slider musicSlider;

		[SerializeField]
		private Slider notificationSlider;

		[SerializeField]
		private Slider facebookSlider;

		[SerializeField]
		private StandardText facebookNameText;

		[SerializeField]
		private ExtendedButton resetGameButton;

		[SerializeField]
		private ExtendedButton legalButton;

		[SerializeField]
		private ExtendedButton termsButton;

		[SerializeField]
		private ExtendedButton helpButton;

		[Inject]
		private ViewUtil viewUtils;

		[Inject]
		private GlobalModel globalModel;

		[Inject]
		private ICommandExecutor commandExecutor;

		[Inject]
		private PopUpManager popUpManager;

		[Inject]
		private GlobalViewModel globalViewModel;

		[Inject]
		private IGameController gameController;

		[Inject]
		private FenbeVex.Audio.AudioManager audioManager;

		[Inject]
		private PopUpManager popupManager;

		[Inject]
		private QuestsManagerTutorial questsManagerTutorial;

		[SerializeField]
		private StandardText version;

		private bool show;

		#endregion

		public override void Init()
		{
			base.Init();

			// These are read before any sprite is changed below. If the order changed, an off
			// sprite could be saved as the on sprite.
			musicOnSprite = musicHandleImage.sprite;
			soundOnSprite = soundHandleImage.sprite;
			notificationOnSprite = notificationHandleImage.sprite;

			// The controls get their values before any listener is added below, so these initial
			// values do not trigger a save or a command.
			AudioModel audioModel	= globalModel.audioModel;
			soundToggle.isOn 		= !audioModel.MuteSound;
			musicToggle.isOn 		= !audioModel.MuteMusic;
			notificationToggle.isOn = globalModel.user.NotificationsEnabled;

			// The sliders work as two-state switches: 0 when muted or disabled, 1 when on.
			soundSlider.value 		= audioModel.MuteSound 				? 0 : 1;
			musicSlider.value 	 	= audioModel.MuteMusic 				? 0 : 1;
			notificationSlider.value= !globalModel.user.NotificationsEnabled ? 0 : 1;

			soundHandleImage.sprite = audioModel.MuteSound		 				? soundOffSprite 			: soundOnSprite;
			musicHandleImage.sprite = audioModel.MuteMusic 	 					? musicOffSprite 			: musicOnSprite;
			notificationHandleImage.sprite   = !globalModel.user.NotificationsEnabled 		? notificationOffSprite : notificationOnSprite;

			soundToggle.onValueChanged.AddListener((x) =>
			{
				SoundChangeHandler(x);
			});

			musicToggle.onValueChanged.AddListener((x) =>
			{
				MusicChangeHandler(x);
			});

			notificationToggle.onValueChanged.AddListener((x) =>
			{
				NotificationChangeHandler(x);
			});


			// The Facebook toggle, the invite button and the name text are hidden on every Init,
			// whatever their state in the prefab.
			HideSocialSystemButtons();

			legalButton.onClick.AddListener(() =>
			{
				LegalButtonClicked();
			});

			termsButton.onClick.AddListener(() =>
			{
				TermsButtonClicked();
			});

			helpButton.onClick.AddListener(() =>
			{
				HelpButtonClicked();
			});

			resetGameButton.onClick.AddListener(() =>
			{
				ResetButtonClicked();
			});

			// Application.version is the version set in the player build settings.
			version.text = Application.version;
			
		}

		private void HideSocialSystemButtons()
		{
			facebookToggle.gameObject.SetActive(false);
			inviteFriendsButton.gameObject.SetActive(false);
			facebookNameText.gameObject.SetActive(false);
		}

		private void MusicVolumeChangeHandler(float x)
		{
			globalModel.audioModel.MusicVolume = x;
		}

		private void SoundVolumeChangeHandler(float x)
		{
			globalModel.audioModel.SoundVolume = x;
		}

		private void MusicChangeHandler(bool x)
		{
			// x is the toggle's new isOn value. For example, unchecking music sets the slider to 0
			// and the off sprite, then saves.
			musicSlider.value			= !x ? 0 : 1;
			musicHandleImage.sprite 	= !x ? musicOffSprite : musicOnSprite;
			
			SaveAudioSettings();
		}

		private void SoundChangeHandler(bool x)
		{
			soundSlider.value			= !x ? 0 : 1;
			soundHandleImage.sprite 	= !x ? soundOffSprite : soundOnSprite;

			SaveAudioSettings();
		}

		private void NotificationChangeHandler(bool x)
		{
			// Unlike sound and music, notification state is stored through a command on the user
			// model, not through SaveAudioSettings.
			commandExecutor.Execute(new ChageNotificationsModeCommand(globalModel.user, x));
			notificationSlider.value = !x ? 0 : 1;
			notificationHandleImage.sprite = !x ? notificationOffSprite : notificationOnSprite;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			soundToggle.onValueChanged.RemoveAllListeners();
			musicToggle.onValueChanged.RemoveAllListeners();
			notificationToggle.onValueChanged.RemoveAllListeners();
			legalButton.onClick.RemoveAllListeners();
			termsButton.onClick.RemoveAllListeners();
			resetGameButton.onClick.RemoveAllListeners();
		}

		private void SaveAudioSettings()
		{
			// Both channels are sent on every change, as mute flags (the inverse of each toggle)
			// plus the current 0 or 1 slider values. Changing one channel therefore saves the
			// other again with its value unchanged.
			commandExecutor.Execute(new SaveAudioSettingsCommand(!soundToggle.isOn, !musicToggle.isOn, soundSlider.value, 
				musicSlider.value));
		}

		#region User Interactions

		private void LegalButtonClicked()
		{
			Application.OpenURL("http://www.studio.example/privacy-policy/");
		}

		private void TermsButtonClicked()
		{
			Application.OpenURL("http://www.studio.example/terms-of-service/");
		}

		private void HelpButtonClicked()
		{
			viewUtils.ShowSendReportPopop(null);
		}

		private void ResetButtonClicked()
		{
			// Open popups are hidden before the confirmation appears. ResetGame is passed as the
			// callback, so nothing is cleared until the confirm popup calls it.
			popUpManager.HideAll();
			ConfirmPopup popup = popUpManager.Show<ConfirmPopup>(null);
			popup.SetData("confirmpopup.gamereset.title", "confirmpopup.gamereset.message", ResetGame);
		}

		private void ResetGame()
		{
			gameController.ClearCacheAndReloadGame();
		}
		#endregion
	}
}
