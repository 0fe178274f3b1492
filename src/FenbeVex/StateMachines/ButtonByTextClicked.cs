/*
 * Condition that turns true when an ExtendedButton under the graph agent is clicked. The button is
 * matched by its GameObject name, not by its label text. The listener is added once in OnInit, and
 * OnCheck always returns false.
 */
using UnityEngine;
using UnityEngine.UI;
using NodeCanvas.Framework;
using FenbeVex.IoC;
using ParadoxNotion.Design;
using FenbeVex.Enums;
using FenbeVex.Configs;
using System.Linq;
using FenbeVex.UI;

namespace FenbeVex.StateMachines
{
	public class ButtonByTextClicked : GameCondition
	{
		[RequiredField]
		public BBParameter<string> buttonName;

		ExtendedButton myButton {
			get {
				// Inactive children are searched too, and the first name match is used.
				return agent.GetComponentsInChildren<ExtendedButton> (true)
						 .FirstOrDefault (x => x.name == buttonName.value);
			}
		}

		protected override string info {
			get {
				return string.Format ("Button {0} Clicked", buttonName.ToString ());
			}
		}

		protected override string OnInit ()
		{
			myButton.onClick.AddListener (OnClick);
			return null;
		}

		protected override bool OnCheck ()
		{
			return false;
		}

		void OnClick()
		{
			YieldReturn (true);
		}
	}
}
