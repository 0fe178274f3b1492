/*
 * Holds, as public fields, the quest scene objects, view and location models, configs, UI,
 * navigation, localization and resource managers, logger and tutorial quest manager that tutorial
 * helper states read. It has no logic and sets no defaults, so every reference field and
 * curSceneName stays null until the code that builds it assigns them.
 */
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Core;
using FenbeVex.Core.UI;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Clothes;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.NavigationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.RelationshipSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.Common;
using FenbeVex.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Assertions;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
	public class TutorialStateSensors
	{
		/// <summary>
		/// Two separate arrays of scene objects; nothing here keeps them in step with each other.
		/// </summary>
		public QuestSceneObjects [] currentQuestSceneObjects;
		public QuestSceneObjects [] allQuestSceneObjects;
		public GlobalViewModel viewModel;
		public LocationModel locationsModel;
		public LocationConfigCollection locationConfig;
		public QuestModel quest;
		public Config config;
		public string curSceneName;
		public PopUpManager popUpManager;
		public INavigationManager navigationManager;
		public IWidgetManager widgetManager;
		public ILocalizationManager localization;
		public IResourceManager resManager;
		public IRomanticAppointmentUtilis romanticAppointmentUtils;
		public SceneMode sceneMode;
		public UnityEngine.ILogger logger;
		public QuestsManagerTutorial questsManagerTutorial;
	}
}
