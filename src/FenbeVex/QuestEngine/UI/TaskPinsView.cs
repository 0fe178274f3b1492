/*
 * Adds an IsOpened check to TaskPinState that is true for either opened side. TaskPinsView adds
 * nothing of its own and only inherits NotificatorGameObject's Awake event.
 */
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Core;
using FenbeVex.Core.UI;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UI;
using UnityEngine;
namespace FenbeVex.QuestEngine.UI
{
	public static class TaskStateExtension {
		public static bool IsOpened(this TaskPinState state) {
			// Every other state, including any value not named here, gives false.
			return state == TaskPinState.OpenedLeft || state == TaskPinState.OpenedRight;
		}
	}

	public class TaskPinsView : NotificatorGameObject
	{
	}
}
