/*
 * Holds no state and subscribes to nothing: the constructor and Dispose are both empty, so
 * creating or disposing an instance has no effect.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class QuestSidebarPhoneViewModel : IDisposable, Injectable, IModel
	{
		public QuestSidebarPhoneViewModel ()
		{
		}

		/// <summary>
		/// There are no subscriptions or resources to release here.
		/// </summary>
		public void Dispose ()
		{
		}
	}
}
