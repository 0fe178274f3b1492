using Hollywood.Models;
using Hollywood.Scenes.StealthGame;
using FenbeVex.Configs;
using FenbeVex.CoopEngine.Models;
using FenbeVex.CoopEngine.Services;
using FenbeVex.Core;
using FenbeVex.Core.UI;
using FenbeVex.DslEngine;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.Game.Scenes;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LocationSystem;
using FenbeVex.NonRemovable;
using FenbeVex.PaymentEngine.Models;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Requirments;
using FenbeVex.UI;
using FenbeVex.Utilis;
using FenbeVex.UserResourceDestribution;
using UnityEngine;
namespace FenbeVex.QuestEngine.UI
{
	public static class TaskStateExtension {
		/// <summary>
		/// True for both opened sides; any other pin state counts as closed.
		/// </summary>
		public static bool IsOpened(this TaskPinState state) {
			return state == TaskPinState.OpenedLeft || state == TaskPinState.OpenedRight;
		}
	}

	/// <summary>
	/// Empty subclass; its type identifies the announcement made on Awake.
	/// </summary>
	public class TaskPinsView : NotificatorGameObject
	{
	}
}
