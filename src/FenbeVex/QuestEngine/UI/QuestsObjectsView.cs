/*
 * Adds nothing to NotificatorGameObject, so on Awake it only dispatches its type and transform as
 * an event.
 */
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.NavigationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.Assertions;

namespace FenbeVex.QuestEngine.UI
{
	public class QuestsObjectsView : NotificatorGameObject
	{
	}
}
