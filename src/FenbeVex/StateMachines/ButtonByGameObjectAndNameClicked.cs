/*
 * Condition that turns true when a named ExtendedButton under a blackboard Transform is clicked.
 * It hooks the button's onClick in OnInit, and hooks it again from OnCheck whenever the Transform
 * variable points at a new object, which it remembers in buttonObjectRef. OnCheck always returns
 * false, and a click raises the condition through YieldReturn.
 */
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.UI;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class ButtonByGameObjectAndNameClicked : GameCondition
	{
		[BlackboardOnly]
		public BBParameter<Transform> buttonObject;
		[RequiredField]
		public BBParameter<string> buttonName;

		Transform buttonObjectRef;

		ExtendedButton MyButton {
			get {
				if (buttonObject.value == null)
					return null;
				// Inactive children are included, and the first whose GameObject name matches
				// wins.
				return buttonObject.value.GetComponentsInChildren<ExtendedButton> (true)
						 .FirstOrDefault (x => x.name == buttonName.value);
			}
		}

		protected override string info {
			get {
				return string.Format ("Button {0} Clicked on {1}", buttonName, buttonObject);
			}
		}

		protected override string OnInit ()
		{
			AddListener ();
			return null;
		}

		void ButtonObjectValueChanagedHandler ()
		{
			AddListener ();
		}

		protected override bool OnCheck ()
		{
			try {
				// Exceptions during this rebinding check are swallowed, so the check still returns
				// false.
				if (buttonObject.value && buttonObject.value != buttonObjectRef) {
					AddListener ();
				}
			} catch {
			}
			return false;
		}

		void AddListener ()
		{
			if (MyButton == null)
				return;
			buttonObjectRef = buttonObject.value;
			MyButton.onClick.AddListener (OnClick);
		}

		void OnClick ()
		{
			YieldReturn (true);
		}
	}
}
