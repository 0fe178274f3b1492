/*
 * Reports clicks on a tagged UI element to the quest system. When the object starts, it finds a
 * Button on itself or a child and subscribes. Each click then runs a UIItemClickedCommand that
 * carries the tag and the checkpoint model.
 */
using System;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Game.Clothes;
using FenbeVex.Localization;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Common;
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Core.UI;
using FenbeVex.Game.Events;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = System.Random;
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
	public class TutorialUIItem : MonoBehaviour, Injectable
	{
		/// <summary>
		/// This field has the same name as Component.tag, so inside this class tag means this
		/// string and not the GameObject's Unity tag.
		/// </summary>
		public string tag;
		protected void Start()
		{
			var btn = GetComponent<Button> ();
			if (btn == null) {
				// If neither the object nor a child has a Button, no listener is added and clicks
				// are never reported.
				btn = GetComponentInChildren<Button> ();
			}

			if (btn != null) {
				btn.onClick.AddListener (OnClicked);
			}
		}

		private void OnClicked()
		{
			// This is resolved on each click rather than cached, so the command gets the
			// checkpoint model current at click time.
			var states = this.Resolve<GlobalModel> ().checkpointModel;
			var commandExecutor = this.Resolve<ICommandExecutor> ();
			commandExecutor.Execute (new UIItemClickedCommand (tag, states), null);
		}
	}
}
