/*
 * Keeps an on-screen date progress thermometer in step with romance model events. Init must run
 * first to subscribe. After that, a date starting or ending redraws progress, pins text and the
 * gate marker from the model and shows the view. Progress events update progress and pins, a
 * triggered date hides the view when nobody is on a date in the current location, and a scene load
 * hides it unless the quest conversation has been shown.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;

namespace FenbeVex.RomanceSystem
{
	public class RomanceThermometerController : Injectable, IController
	{
		[Inject]
		private IRomanceModel romanceModel;
		[Inject]
		private IScenesManager scenesManager;
		[Inject]
		private LocationModel locationModel;
		[Inject]
		private GlobalViewModel globalViewModel;
		[Inject]
		private IResourceManager resourceManager;
		[Inject]
		private GameCanvasView gameCanvasView;

		private IRomanceThermometerView view;
		
		/// <summary>
		/// Loads the view under the game canvas on first read and caches it. If loading gives null,
		/// the handlers return early, and the next access tries to load again.
		/// </summary>
		private IRomanceThermometerView View
		{
			get
			{
				if (view == null)
				{
					view = resourceManager.LoadAndInstantiate<IRomanceThermometerView>(gameCanvasView.transform);
				}

				return view;
			}
		}

		/// <summary>
		/// Every call subscribes the handlers again, so calling Init twice runs each handler twice
		/// per event. OnDateEnded reuses the start handler, so the end of a date redraws the view
		/// the same way.
		/// </summary>
		public void Init()
		{
			romanceModel.OnDateProgress += OnDateProgressHandler;
			romanceModel.OnDateTriggered += OnDateTriggeredHandler;
			romanceModel.OnDateStarted += OnDateStartedHandler;
			romanceModel.OnDateEnded += OnDateStartedHandler;
			scenesManager.OnSceneLoaded += OnSceneLoadedHandler;
		}

		private void OnSceneLoadedHandler(SceneSwitchParams switchParams)
		{
			if (!globalViewModel.quests.ConversationShown)
			{
				SetActive(false);
			}
		}

		private void OnDateStartedHandler(CharacterConfig character)
		{
			if (View == null)
			{
				return;
			}
			
			RomanceCharacterData characterData = romanceModel.GetCharacterData(character.id);
			float dateProgress = romanceModel.GetDateProgress(characterData.dateData.points);

			View.SetProgress(dateProgress);

			RomanceDateConfig dateConfig = romanceModel.GetDateConfig(characterData.dateId);
			// Builds text such as "2/6", with the finished pins over the config's NumberOfPins.
			string pinsProgressText = $"{characterData.dateData.pinsFinished}/{dateConfig.NumberOfPins}";
			View.SetPins(pinsProgressText);

			// The gate marker shows only when the character is at a milestone gate and that
			// milestone's percentageGate is above 0. A zero or negative value, or any other state,
			// hides it.
			if (characterData.milestoneState == RomanceMilestoneState.Gate)
			{
				RomanceCharacterMilestoneConfig milestoneConfig = romanceModel.GetMilestoneConfig(character.id, characterData.milestoneLevel);
				if (milestoneConfig.percentageGate > 0)
				{
					View.SetGatePercentage(milestoneConfig.percentageGate);
					View.SetGateActive(true);
				}
				else
				{
					View.SetGateActive(false);
				}
			}
			else
			{
				View.SetGateActive(false);
			}

			SetActive(true);
			
			UpdateAnimation(dateProgress);
		}

		private void OnDateTriggeredHandler()
		{
			if (View == null)
			{
				return;
			}
			
			// Null means no character is in the Date state at the current location, so the view
			// hides. Otherwise it stays as it is.
			string dateCharacterId = romanceModel.GetCharacterIdInStateInLocation(RomanceDateState.Date, locationModel.CurrentLocationId);
			if (dateCharacterId == null)
			{
				SetActive(false);
			}
		}

		private void SetActive(bool value)
		{
			if (View == null)
			{
				return;
			}
			
			View.SetActive(value);
		}

		/// <summary>
		/// Uses the counts passed with the event instead of reading the config again. For example,
		/// pinsFinished 3 and totalPins 6 give "3/6".
		/// </summary>
		private void OnDateProgressHandler(int points, int delta, int pinsFinished, int totalPins)
		{
			if (View == null)
			{
				return;
			}
			
			float dateProgress = romanceModel.GetDateProgress(points);
			View.SetProgress(dateProgress);

			string pinsProgressText = $"{pinsFinished}/{totalPins}";
			View.SetPins(pinsProgressText);

			UpdateAnimation(dateProgress);
		}

		private void UpdateAnimation(float dateProgress)
		{
			// This is an exact float comparison, so only a progress of exactly 1 plays Full, and
			// 0.999 plays Default.
			if (dateProgress == 1f)
			{
				View.PlayAnimation("Full");
			}
			else
			{
				View.PlayAnimation("Default");
			}
		}
	}
}
