/*
 * Drives one gesture pin through a cycle of states and holds the pin's view and model for those
 * states to use. The constructor enters the first state at once. Each NextState call exits the
 * current state, advances the index and enters a fresh instance from the next factory, wrapping
 * back to the first factory after the last.
 */
using System;
using System.Collections.Generic;
using Hollywood.Models;
using Hollywood.Views.GestureViews;
using FenbeVex.GameResourceSystem;
using FenbeVex.Game.GameResourceSystem;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Controller;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.GestureSystem
{
    public class GestureController : Injectable
        , IController
        , IGestureController
    {
        public GestureController(IGesturePinView view
            , IGesturePinModel model
            , IList<IGestureStateFactory> stateFactories)
        {
            this.stateFactories = stateFactories;
            View = view;
            Model = model;
            // Needs a non-empty factory list whose factories can already create states, since the
            // first state is entered right here.
            state = stateFactories[0].Create();
            state.Enter(this);
        }

        public IGesturePinView View { get; private set; }
        public IGesturePinModel Model { get; private set; }

        public int NumberOfStates
        {
            get { return stateFactories.Count; }
        }

        public void NextState()
        {
            if(state != null) {
                state.Exit();
            }
            // Wraps to zero after the last factory: with the idle and dialog factories the index
            // goes 0, 1, 0, 1 and so on.
            currentState++;
            if(currentState == stateFactories.Count){
                currentState = 0;
            }
            state = stateFactories[currentState].Create();
            state.Enter(this);
        }

        private IList<IGestureStateFactory> stateFactories;
        private IGestureState state;
        private int currentState;
    }
}
