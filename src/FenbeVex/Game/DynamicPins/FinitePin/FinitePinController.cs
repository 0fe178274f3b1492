/*
 * Steps once through pin states built from factories. The constructor enters the first state, and
 * each NextState call exits the current state and enters the next one. Leaving the last state
 * raises OnComplete instead of wrapping around.
 */
using System;
using System.Collections.Generic;

namespace FenbeVex.Game.DynamicPins.FinitePin
{
    public class FinitePinController : IDynamicPinController, IFinitePinController
    {
        public event Action OnComplete;

        private readonly IList<IDynamicPinStateFactory> stateFactories;
        private IDynamicPinState state;
        private int currentState;

        public FinitePinController(IList<IDynamicPinStateFactory> stateFactories)
        {
            this.stateFactories = stateFactories;
            state = stateFactories[0].Create();
            state.Enter(this);
        }

        public void NextState()
        {
            if (state != null)
            {
                state.Exit();
            }
            
            // With three factories, leaving index 2 finishes the sequence. A further call raises
            // OnComplete again, because currentState stays on the last index.
            if (currentState + 1 == stateFactories.Count)
            {
                state = null;
                OnComplete.Invoke();
                return;
            }

            currentState++;
            state = stateFactories[currentState].Create();
            state.Enter(this);
        }
    }
}
