/*
 * Runs one pin as a cyclic state machine over the factories it is given. It creates a fresh state
 * object on every transition and hands that state the view and model.
 */
using System;
using System.Collections.Generic;
using Hollywood.Views.FarmViews;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace FenbeVex.FarmSystem
{
    public class FarmPinController : Injectable, IController, IFarmPinController
    {
        private IList<IFarmPinStateFactory> stateFactories;
        private IFarmPinState state;
        /// <summary>
        /// Index of the current factory; it starts at 0, matching the state built in the
        /// constructor.
        /// </summary>
        private int currentState;
        
        public FarmPinController(IFarmPinView view, IFarmPinModel model, IList<IFarmPinStateFactory> stateFactories)
        {
            this.stateFactories = stateFactories;

            this.View = view;
            this.Model = model;

            // Enter can already call NextState here, for example when a saved start time makes the
            // idle state pass on. The field must therefore be set before Enter so that NextState
            // exits this state.
            this.state = this.stateFactories[0].Create();
            this.state.Enter(this);
        }
        
        public IFarmPinView View { get; private set; }
        
        public IFarmPinModel Model { get; private set; }

        public int NumberOfStates => this.stateFactories.Count;

        public void NextState()
        {
            if (this.state != null)
            {
                this.state.Exit();
            }

            // Wraps after the last factory, so with three factories the index goes 0, 1, 2, 0.
            this.currentState++;
            if (this.currentState == this.stateFactories.Count)
            {
                this.currentState = 0;
            }
            
            this.state = this.stateFactories[this.currentState].Create();
            this.state.Enter(this);
        }
    }
}
