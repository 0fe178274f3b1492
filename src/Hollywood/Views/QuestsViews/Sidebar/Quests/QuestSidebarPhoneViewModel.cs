using System;
using Assets.Hollywood.General;
using Assets.Hollywood.Views.SocialQuestsViews;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quest;
using FenbeVex.Core.Abstract;
using FenbeVex.Core.MessagingSystem.API.Abstract;
using FenbeVex.Core.SceneServices.Abstract;
using FenbeVex.Core.SocialSystem.Abstract;
using FenbeVex.Core.SocialSystem.Statics;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.Game.Events;
using FenbeVex.Game.MessagingSystem;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Models;
using FenbeVex.Game.QuestSystem.Services;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Game.QuestSystem.Views;
using FenbeVex.Game.SocialSystem.Components;
using FenbeVex.Game.SocialSystem.Static;
using FenbeVex.Input;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.SceneLoader;
using FenbeVex.SceneLoader.API;
using FenbeVex.SceneLoader.SceneViewModels;
using Hollywood.Views.QuestsViews.PhoneViews;
using FenbeVex.TimeUtils;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	/// <summary>
	/// Holds no state. Dispose has nothing to release.
	/// </summary>
	public class QuestSidebarPhoneViewModel : IDisposable, Injectable, IModel
	{
		public QuestSidebarPhoneViewModel ()
		{
		}

		public void Dispose ()
		{
		}
	}
}
