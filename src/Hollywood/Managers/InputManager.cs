/*
 * Polls Unity input each tick once Init subscribes it, turning left mouse button state and Escape
 * presses into dispatched events.
 */
using FenbeVex.Patterns;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Game.Events;

using UnityEngine;
using FenbeVex.IoC.MCVS;

namespace Hollywood.Managers
{
	/// <summary>
	/// Input manager.
	/// - looks for key downs
	/// - dispatches global key event
	/// </summary>
	public class InputManager : ISingleton, Injectable, IManager
	{
		[Inject] private ITimeProvider timeProvider;
		[Inject] private IContainer iocContainer;

		private MouseEvent mouseEvent;
		private InputEvent inputEvent;

		public InputManager ()
		{
		}

		public void Init()
		{
			// Built once and reused each tick, so handlers get the same instance with overwritten
			// fields.
			mouseEvent = new MouseEvent();
			inputEvent = new InputEvent();
			timeProvider.OnTickUpdate += TickEventHandler;
		}

		private void TickEventHandler(float delta)
		{
			// check for key down

			if(Input.GetMouseButton(0))
			{		
				// GetMouseButton stays true while held, so LeftDown is dispatched every tick of a
				// hold; LeftUp fires only on the release tick.
				mouseEvent.type = MouseEvent.MouseEventType.LeftDown;
				mouseEvent.mousePosition = Input.mousePosition;
				mouseEvent.Dispatch();
			}
			else if(Input.GetMouseButtonUp(0))
			{				
				mouseEvent.type = MouseEvent.MouseEventType.LeftUp;
				mouseEvent.mousePosition = Input.mousePosition;
				mouseEvent.Dispatch();
			}

			if(Input.GetKeyDown(KeyCode.Escape))
			{
				inputEvent.type = InputEvent.InputEventType.BackButton;
				inputEvent.Dispatch();
			}
		}
	}
}
