/*
 * Shows a gesture pin and waits for input. Enter keeps the controller, makes the view visible and
 * subscribes to the view's button and character-selection events. Exit removes both handlers, so a
 * state that has been left no longer reacts to the view. Picking a character moves the pin on to
 * the dialog state.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using System;
using UnityEngine;
using UnityEngine.Assertions;
using FenbeVex.IoC;
using FenbeVex.Controller;

namespace FenbeVex.GestureSystem
{
    public class GestureIdleState : IState
        , Injectable
        , IController
        , IGestureState
    {
        public GestureIdleState(){ }
        
        public void Enter(IGestureController controller)
        {
            this.controller = controller;

            controller.View.IsVisible = true;

            controller.View.gestureButtonClickEvent += GestureButtonClickHandler;
            controller.View.characterSelectedEvent += CharacterSelectedEventHandler;
        }

        public void Exit()
        {
            controller.View.gestureButtonClickEvent -= GestureButtonClickHandler;
            controller.View.characterSelectedEvent -= CharacterSelectedEventHandler;
        }

        public event Action<int> characterSelectedEvent;

        /// <summary>
        /// The selection must be stored on the model before NextState, because the dialog state's
        /// Enter reads it. NextState also runs Exit, which unsubscribes this handler before the
        /// index is dispatched to listeners.
        /// </summary>
        private void CharacterSelectedEventHandler(int index)
        {
            var character = controller.Model.GetCharacterByIndex(index);
              
            controller.Model.SelectedCharacter = character;

            controller.View.IsVisible = false;
            controller.NextState();//leaving the Idle state

            characterSelectedEvent.Dispatch(index);
        }

        /// <summary>
        /// Only an active press fills the view, passing the character list and the required
        /// resources; both lists are rebuilt from config on each press.
        /// </summary>
        private void GestureButtonClickHandler(bool active)
        { 
            if (active)
            {
                controller.View.SetData(controller.Model.CharacterViewData, controller.Model.RequiredResourceViewData);
            }
            else
            {
                Debug.Log("View Clicked! NOT Active");
            }
        }

        private IGestureController controller;
    }
}
