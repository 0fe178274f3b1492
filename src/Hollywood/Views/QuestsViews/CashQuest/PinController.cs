/*
 * Drives one pin through states made by an IPinStateFactory. It hands each state the shared view
 * and storage through itself. SetState builds the new state, calls Exit and Destroy on the old
 * one, records the id, then enters the new one. Dispose destroys whatever state is current.
 */
using System;
using System.Collections.Generic;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class PinController : IDisposable, IPinController
    {
        private IPinState currentState;
        private int currentStateIndex;
        private readonly Dictionary<int, Type> stateMap;
        private IPinStateFactory pinStateFactory;

        public PinController(IPinStateFactory pinStateFactory, IPinView view, IPinStorage storage)
        {
            this.pinStateFactory = pinStateFactory;
            this.View = view;
            this.Storage = storage;
        }

        public IPinView View { get; private set; }
        public IPinStorage Storage { get; private set; }

        public void Dispose()
        {
            if (this.currentState != null)
            {
                this.currentState.Destroy();
                this.currentState = null;
            }
        }

        public void SetState(int state)
        {
            // The new state is built before the old one is torn down, so an unknown id leaves the
            // current state running.
            IPinState newState = pinStateFactory.CreateStateById(state);
            if (newState == null)
            {
                return;
            }

            if (this.currentState != null)
            {
                this.currentState.Exit();
                this.currentState.Destroy();
            }

            // The id is recorded before Enter, because Enter may call SetState again, for example
            // Closed moving to Cooldown, and that later call must leave its own id.
            this.currentStateIndex = state;
            this.currentState = newState;
            newState.Enter(this);
        }

        public int GetState()
        {
            return currentStateIndex;
        }
    }
}
