/*
 * Cycles endlessly through pin states built from factories. The constructor enters the first
 * state, and each NextState call exits the current state, advances the index and enters a freshly
 * created state. After the last factory, the index wraps to 0, so with three factories the order
 * is 0, 1, 2, 0. An empty factory list throws at construction.
 */
using System.Collections.Generic;

namespace FenbeVex.Game.DynamicPins
{
    public class CirclePinController : IDynamicPinController
    {
        private IList<IDynamicPinStateFactory> stateFactories;
        private IDynamicPinState state;
        private int currentState;

        public CirclePinController(IList<IDynamicPinStateFactory> stateFactories)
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

            currentState++;

            if (currentState == stateFactories.Count)
            {
                currentState = 0;
            }

            state = stateFactories[currentState].Create();
            state.Enter(this);
        }
    }
}
